// Stand-in for the Prism 4 UnityBootstrapper: creates the container, the module catalog and the shell, then initializes the modules.
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        protected IUnityContainer Container { get; private set; }

        public void Run()
        {
            Container = new UnityContainer();
            CreateModuleCatalog();
            CreateShell();
            InitializeModules();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }

        /// <summary>
        /// The catalog holds no modules: the program's own InitializeModules does the work.
        /// </summary>
        protected virtual void InitializeModules()
        {
        }
    }
}
