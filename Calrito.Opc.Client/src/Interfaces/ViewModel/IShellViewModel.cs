namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    public interface IShellViewModel
    {
        /// <summary>
        /// Loads the project file at the given path.
        /// </summary>
        void OpenProject(string filePath);
    }
}
