/*
 * Dialog window for the About view model. The constructor keeps the view model, builds the XAML
 * content, then attaches it as DataContext with an owner and close handling.
 */
using System.Windows;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Views
{
    public partial class AboutBoxView : Window, IView<IAboutBoxViewModel>
    {
        private readonly IAboutBoxViewModel _viewModel;

        public AboutBoxView(IAboutBoxViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            // The view model must derive from BaseViewModel, because Attach casts it.
            DialogViewCloser.Attach(this, viewModel);
        }

        public IAboutBoxViewModel ViewModel
        {
            get { return _viewModel; }
        }

        object IView.ViewModel
        {
            get { return _viewModel; }
        }
    }
}
