/*
 * Checks every x:Static reference in the .xaml files under the test output's xaml folder: each
 * prefix's clr-namespace mapping is resolved to a type, and that type must be public and have a
 * public static field or property with the given name. The count check makes sure the scan really
 * found references.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Calrito.Opc.Client.Model.Project;
using Xunit;

namespace CalritoOpcClient.Tests
{
	public class XamlTests
	{
		// WPF's x:Static takes public static fields and properties only; anything else throws when the window loads.
		[Fact]
		public void EveryXStaticNamesAPublicStaticMember()
		{
			var files = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xaml"), "*.xaml", SearchOption.AllDirectories);
			var count = 0;
			foreach (var attribute in files.SelectMany(f => XDocument.Load(f).Descendants().Attributes()))
			{
				foreach (Match m in Regex.Matches(attribute.Value, @"\{x:Static (\w+):(\w+)\.(\w+)\}"))
				{
					// A mapping such as clr-namespace:X;assembly=Y splits into two parts; without
					// an assembly part the client assembly holding ProjectStructure is used.
					var clr = attribute.Parent.GetNamespaceOfPrefix(m.Groups[1].Value).NamespaceName.Split(';');
					var assembly = clr.Length > 1 ? Assembly.Load(clr[1].Substring("assembly=".Length)) : typeof(ProjectStructure).Assembly;
					var type = assembly.GetType(clr[0].Substring("clr-namespace:".Length) + "." + m.Groups[2].Value, true);
					// FlattenHierarchy lets inherited public static members count.
					var flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
					Assert.True(type.IsPublic && (type.GetField(m.Groups[3].Value, flags) != null || type.GetProperty(m.Groups[3].Value, flags) != null), m.Value);
					count++;
				}
			}
			Assert.True(count > 30, count.ToString());
		}
	}
}
