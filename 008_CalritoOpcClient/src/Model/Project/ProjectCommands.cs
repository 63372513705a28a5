namespace Calrito.Opc.Client.Model.Project
{
    using System.Linq;

    using Microsoft.Practices.Prism.Commands;
    using Unity;

    using Calrito.Opc.Client.Model.Implementations;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// Commands that change the open project, shared by the menus and the views.
    /// </summary>
    public static class ProjectCommands
    {
        private static ProjectStructure _projectStructure;

        static ProjectCommands()
        {
            AddSessionCommand = new DelegateCommand<object>(ExecuteAddSessionCommand, argument => _projectStructure != null);
            DeleteCommand = new DelegateCommand<object>(ExecuteDeleteCommand, CanExecuteDeleteCommand);
        }

        /// <summary>
        /// Adds a session to the project, pointed at the discovery endpoint of this machine, and selects it.
        /// </summary>
        public static DelegateCommand<object> AddSessionCommand { get; private set; }

        /// <summary>
        /// Removes the selected sessions from the project.
        /// </summary>
        public static DelegateCommand<object> DeleteCommand { get; private set; }

        public static void InitializeGlobalComands(IUnityContainer container)
        {
            _projectStructure = container.Resolve<ProjectStructure>();
            RaiseCanExecuteChanged();
        }

        public static void RaiseCanExecuteChanged()
        {
            AddSessionCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
        }

        static void ExecuteAddSessionCommand(object argument)
        {
            var session = new SessionDisplayItem
                {
                    Name = "Session " + (_projectStructure.Sessions.Count + 1),
                    EndpointUrl = Application.GetDefaultDiscoveryUrl("localhost", TransportProtocols.OpcTcp)
                };
            _projectStructure.Sessions.Add(session);
            _projectStructure.Select(argument, session);
            RaiseCanExecuteChanged();
        }

        static void ExecuteDeleteCommand(object argument)
        {
            foreach (var session in _projectStructure.SelectedItems.OfType<SessionDisplayItem>().ToList())
            {
                _projectStructure.Sessions.Remove(session);
            }
            _projectStructure.Select(argument, new System.Collections.Generic.List<BaseDisplayItem>());
            RaiseCanExecuteChanged();
        }

        static bool CanExecuteDeleteCommand(object argument)
        {
            return _projectStructure != null && _projectStructure.SelectedItems.OfType<SessionDisplayItem>().Any(_projectStructure.Sessions.Contains);
        }
    }
}
