// Stand-in for MsBox.Avalonia's IMsBox/MsBox/MessageBoxManager: shows a view in a modal window and returns the button pressed.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Controls;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.ViewModels;

namespace MsBox.Avalonia.Base
{
    /// <summary>
    /// Unlike MsBox.Avalonia's IMsBox, this stub has no public ShowWindowAsync and no
    /// ShowAsPopupAsync.
    /// </summary>
    public interface IMsBox<T>
    {
        Task<T> ShowAsync();
        Task<T> ShowWindowDialogAsync(Window owner);
    }

    public interface IFullApi<T>
    {
        T GetButtonResult();
        void SetCloseAction(Action close);
    }
}

namespace MsBox.Avalonia
{
    public class MsBox<V, VM, T> : IMsBox<T> where V : UserControl, IFullApi<T> where VM : AbstractMsBoxViewModel
    {
        private readonly V _view;
        private readonly VM _viewModel;

        public MsBox(V view, VM viewModel)
        {
            _view = view;
            _viewModel = viewModel;
        }

        private Window CreateWindow()
        {
            // Never resizable here; MsBox.Avalonia reads CanResize from the parameters.
            var window = new Window
            {
                Title = _viewModel.ContentTitle,
                SystemDecorations = _viewModel.SystemDecorations,
                WindowStartupLocation = _viewModel.WindowStartupLocation,
                SizeToContent = SizeToContent.WidthAndHeight,
                CanResize = false,
                Content = _view,
            };
            _view.SetCloseAction(window.Close);
            return window;
        }

        // Shown modal to the main window when there is one, otherwise as a window of its own.
        public Task<T> ShowAsync() =>
            Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: { } main }
                ? ShowWindowDialogAsync(main)
                : ShowWindowAsync();

        private Task<T> ShowWindowAsync()
        {
            var done = new TaskCompletionSource<T>();
            var window = CreateWindow();
            window.Closed += (_, _) => done.TrySetResult(_view.GetButtonResult());
            window.Show();
            return done.Task;
        }

        public async Task<T> ShowWindowDialogAsync(Window owner)
        {
            await CreateWindow().ShowDialog(owner);
            return _view.GetButtonResult();
        }
    }

    public static class MessageBoxManager
    {
        public static IMsBox<ButtonResult> GetMessageBoxStandard(string title, string text, ButtonEnum @enum = ButtonEnum.Ok, Icon icon = Icon.None, WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen)
        {
            var vm = new MsBoxStandardViewModel(new Dto.MessageBoxStandardParams { ContentTitle = title, ContentMessage = text, ButtonDefinitions = @enum, Icon = icon, WindowStartupLocation = windowStartupLocation });
            return new MsBox<MsBoxStandardView, MsBoxStandardViewModel, ButtonResult>(new MsBoxStandardView { DataContext = vm }, vm);
        }
    }
}
