using Avalonia.Controls;
using MsBox.Avalonia;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.ViewModels;

namespace MobileSheetsCompanion.Core.UI
{
    /// <summary>
    /// The message box ViewUtils.GetMessageBoxStandard returns: the project's view in the package's
    /// modal window.
    /// </summary>
    public class MyMsBox<V, VM, T> : MsBox<V, VM, T> where V : UserControl, IFullApi<T> where VM : AbstractMsBoxViewModel
    {
        public MyMsBox(V view, VM viewModel) : base(view, viewModel)
        {
        }
    }
}
