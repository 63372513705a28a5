namespace Calrito.Opc.Client.UIModel.MVVM
{
    using System;
    using System.Windows;

    /// <summary>
    /// Shows a view model in a dialog window and closes the window when the view model asks,
    /// with the view model's ShowDialogResult as the window's DialogResult.
    /// </summary>
    public static class DialogViewCloser
    {
        public static void Attach(Window window, object viewModel)
        {
            window.DataContext = viewModel;
            if (Application.Current != null && Application.Current.MainWindow != window)
            {
                window.Owner = Application.Current.MainWindow;
            }

            EventHandler closeRequested = (sender, e) =>
                {
                    var result = ((BaseViewModel)sender).ShowDialogResult;
                    if (result.HasValue)
                    {
                        window.DialogResult = result;
                    }
                    else
                    {
                        window.Close();
                    }
                };
            var baseViewModel = (BaseViewModel)viewModel;
            baseViewModel.CloseViewRequested += closeRequested;
            window.Closed += (sender, e) => baseViewModel.CloseViewRequested -= closeRequested;
        }
    }
}
