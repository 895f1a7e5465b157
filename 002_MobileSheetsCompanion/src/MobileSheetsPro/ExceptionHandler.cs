/*
 * Offers static entry points that take a caught exception, either alone or with a label and a
 * value.
 */
namespace MobileSheetsPro
{
    public class ExceptionHandler
    {
        public static void HandleException(Exception e)
        {
        }

        public static void HandleException(Exception e, string label, string value)
        {

        }

    }
}
