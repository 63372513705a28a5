// Stand-in for the Prism 4 ConfigurationModuleCatalog: reads <modules><module moduleType="..."/></modules> from the program's .config file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Practices.Prism.Modularity
{
    public class ConfigurationModuleCatalog : IModuleCatalog
    {
        public IEnumerable<Type> ModuleTypes
        {
            get
            {
                var configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                if (string.IsNullOrEmpty(configFile) || !File.Exists(configFile))
                {
                    return new Type[0];
                }

                var modules = XDocument.Load(configFile).Root.Elements("modules").Elements("module");
                return modules.Select(module => Type.GetType((string)module.Attribute("moduleType"), true)).ToList();
            }
        }
    }
}
