// Stand-in for the Prism 4 module catalog and module interfaces: the module types a bootstrapper resolves and initializes.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleCatalog
    {
        IEnumerable<Type> ModuleTypes { get; }
    }

    public interface IModule
    {
        void Initialize();
    }
}
