// Stand-in for the Prism 4 module catalog interface: what a bootstrapper's CreateModuleCatalog returns.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleCatalog
    {
    }
}
