// Stand-in for the Prism 4 UnityBootstrapper: creates the container, the module catalog and the shell, then initializes the modules.
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        protected IUnityContainer Container { get; private set; }

        protected IModuleCatalog ModuleCatalog { get; private set; }

        public void Run()
        {
            Container = new UnityContainer();
            ModuleCatalog = CreateModuleCatalog();
            CreateShell();
            InitializeModules();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }

        protected virtual void InitializeModules()
        {
            foreach (var moduleType in ModuleCatalog.ModuleTypes)
            {
                ((IModule)Container.Resolve(moduleType)).Initialize();
            }
        }
    }
}
