// Stand-in for the Prism 4 ConfigurationModuleCatalog: the program's .config lists no modules, so the catalog holds none.
namespace Microsoft.Practices.Prism.Modularity
{
    public class ConfigurationModuleCatalog : IModuleCatalog
    {
    }
}
