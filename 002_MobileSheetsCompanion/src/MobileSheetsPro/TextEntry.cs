namespace MobileSheetsPro
{
    /// <summary>
    /// One line of text in a list, as shown by the filter manager.
    /// </summary>
    public class TextEntry : BindableObject
    {
        public string Text { get; set; }
    }
}
