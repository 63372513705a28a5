namespace Calrito.Opc.Client.Model.Project
{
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
        }

        /// <summary>
        /// Adds a session to the project, pointed at the discovery endpoint of this machine, and selects it.
        /// </summary>
        public static DelegateCommand<object> AddSessionCommand { get; private set; }

        public static void InitializeGlobalCommands(IUnityContainer container)
        {
            _projectStructure = container.Resolve<ProjectStructure>();
            RaiseCanExecuteChanged();
        }

        public static void RaiseCanExecuteChanged()
        {
            AddSessionCommand.RaiseCanExecuteChanged();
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
        }
    }
}
