using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MobileSheetsPro
{
    /// <summary>
    /// ConfigureAwait() with no argument: the continuation may run on any thread.
    /// </summary>
    public static class TaskExtensions
    {
        public static ConfiguredTaskAwaitable ConfigureAwait(this Task task) => task.ConfigureAwait(false);

        public static ConfiguredTaskAwaitable<T> ConfigureAwait<T>(this Task<T> task) => task.ConfigureAwait(false);
    }
}
