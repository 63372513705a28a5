using System.Reflection;

[assembly: AssemblyCompany(AssemblyVersionInfo.AssemblyCompany)]
[assembly: AssemblyProduct(AssemblyVersionInfo.AssemblyProduct)]
[assembly: AssemblyCopyright(AssemblyVersionInfo.Copyright)]
[assembly: AssemblyVersion(AssemblyVersionInfo.CurrentVersion)]
[assembly: AssemblyFileVersion(AssemblyVersionInfo.CurrentFileVersion)]
