// Stand-in for the docking library's layout serializer: keeps which windows (by Name) are open in an XML file.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    public enum DockSiteSerializationBehavior
    {
        ToolWindowsOnly,
        All,
    }

    /// <summary>
    /// Layout format: &lt;DockSiteLayout&gt; with one &lt;ToolWindow Name IsOpen/&gt; per tool window
    /// and, with SerializationBehavior All, &lt;Documents&gt; with one &lt;Document Name/&gt; per open document.
    /// </summary>
    public class DockSiteLayoutSerializer
    {
        public DockSiteSerializationBehavior SerializationBehavior { get; set; }

        public void LoadFromFile(string path, DockSite dockSite)
        {
            using (var stream = File.OpenRead(path))
            {
                LoadFromStream(stream, dockSite);
            }
        }

        /// <summary>
        /// Opens or closes each tool window the layout names; when the layout holds Documents,
        /// every open document it does not list is closed.
        /// </summary>
        public void LoadFromStream(Stream stream, DockSite dockSite)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            var root = XDocument.Load(stream).Root;
            foreach (var element in root.Elements("ToolWindow"))
            {
                var window = dockSite.ToolWindows.FirstOrDefault(t => t.Name == (string)element.Attribute("Name"));
                if (window != null)
                {
                    window.IsOpen = (bool)element.Attribute("IsOpen");
                }
            }

            var documentsElement = root.Element("Documents");
            if (documentsElement != null)
            {
                var documents = documentsElement.Elements("Document").Select(element => (string)element.Attribute("Name")).ToList();
                foreach (var window in dockSite.Documents.Where(t => !documents.Contains(t.Name)).ToList())
                {
                    window.IsOpen = false;
                }
            }
        }

        public void SaveToFile(string path, DockSite dockSite)
        {
            var root = new XElement("DockSiteLayout",
                dockSite.ToolWindows.Select(t => new XElement("ToolWindow", new XAttribute("Name", t.Name), new XAttribute("IsOpen", t.IsOpen))));
            if (SerializationBehavior == DockSiteSerializationBehavior.All)
            {
                root.Add(new XElement("Documents", dockSite.Documents.Select(t => new XElement("Document", new XAttribute("Name", t.Name)))));
            }
            new XDocument(root).Save(path);
        }
    }
}
