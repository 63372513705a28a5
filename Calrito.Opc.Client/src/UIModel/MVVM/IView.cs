namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// A view and the view model it shows.
    /// </summary>
    public interface IView
    {
        object ViewModel { get; }
    }

    public interface IView<T> : IView
    {
        new T ViewModel { get; }
    }
}
