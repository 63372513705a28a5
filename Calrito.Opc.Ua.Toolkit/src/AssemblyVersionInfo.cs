/// <summary>
/// Constants shared by assembly attributes, so version and product strings are kept in one place.
/// </summary>
internal static class AssemblyVersionInfo
{
	public const string Copyright = "©2015 Northwind Controls Inc.";
	public const string CurrentVersion = "1.30.0.5009";
	public const string CurrentFileVersion = "1.30.0.5009";
	public const string AssemblyCompany = "Northwind Controls Inc.";
	public const string AssemblyProduct = "Calrito OPC UA .NET Toolkit";
}
