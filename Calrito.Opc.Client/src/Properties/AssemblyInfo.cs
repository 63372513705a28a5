using System.Reflection;

// From the toolkit's AssemblyVersionInfo, compiled in here too. AssemblyProduct is left out: that
// constant names the toolkit, and without it the About box shows the shell's title.
[assembly: AssemblyCompany(AssemblyVersionInfo.AssemblyCompany)]
[assembly: AssemblyCopyright(AssemblyVersionInfo.Copyright)]
[assembly: AssemblyVersion(AssemblyVersionInfo.CurrentVersion)]
[assembly: AssemblyFileVersion(AssemblyVersionInfo.CurrentFileVersion)]
