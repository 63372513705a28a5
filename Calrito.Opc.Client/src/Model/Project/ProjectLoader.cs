/*
 * Turns a project file into display items: Load checks the root element and maps each Session
 * element through LoadSession, which builds its subscriptions and their items from the child
 * elements. The element and attribute names are shared with ProjectStructure.Save, so a saved file
 * reads back into the same tree.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Calrito.Opc.Client.Model.Implementations;

    /// <summary>
    /// Reads a project (.iod) file:
    /// &lt;Project&gt;&lt;Session Name EndpointUrl&gt;&lt;Subscription Name PublishingInterval&gt;
    /// &lt;MonitoredItem Name NodeId/&gt; or &lt;EventItem Name NodeId/&gt; ...
    /// </summary>
    public static class ProjectLoader
    {
        /// <summary>
        /// ProjectStructure.Save writes these same names, so renaming one changes the file format
        /// for both reading and writing.
        /// </summary>
        internal const string ProjectElement = "Project";
        internal const string SessionElement = "Session";
        internal const string SubscriptionElement = "Subscription";
        internal const string MonitoredItemElement = "MonitoredItem";
        internal const string EventItemElement = "EventItem";
        internal const string NameAttribute = "Name";
        internal const string EndpointUrlAttribute = "EndpointUrl";
        internal const string PublishingIntervalAttribute = "PublishingInterval";
        internal const string NodeIdAttribute = "NodeId";

        /// <summary>
        /// Returns the sessions of the project file; throws when the file is missing or is not a project.
        /// </summary>
        public static List<SessionDisplayItem> Load(string filePath)
        {
            // XDocument.Load throws on a missing file or malformed XML before the root check runs.
            var root = XDocument.Load(filePath).Root;
            if (root.Name != ProjectElement)
            {
                throw new System.IO.InvalidDataException(string.Format("\"{0}\" is not a project file", filePath));
            }

            // Only direct Session children of the root are read; other elements are skipped, and a
            // project with no sessions gives an empty list.
            return root.Elements(SessionElement).Select(LoadSession).ToList();
        }

        static SessionDisplayItem LoadSession(XElement element)
        {
            // A missing Name or EndpointUrl attribute reads as null through the string conversion.
            var session = new SessionDisplayItem
                {
                    Name = (string)element.Attribute(NameAttribute),
                    EndpointUrl = (string)element.Attribute(EndpointUrlAttribute)
                };
            foreach (var subscriptionElement in element.Elements(SubscriptionElement))
            {
                // The double conversion parses culture-independently, so "500" or "250.5" read as
                // written; a missing PublishingInterval attribute throws ArgumentNullException and
                // a non-numeric one FormatException.
                var subscription = new SubscriptionDisplayItem
                    {
                        Name = (string)subscriptionElement.Attribute(NameAttribute),
                        PublishingInterval = (double)subscriptionElement.Attribute(PublishingIntervalAttribute)
                    };
                // Children other than EventItem and MonitoredItem are ignored, and the rest keep
                // their file order in ChildrenItems.
                foreach (var itemElement in subscriptionElement.Elements())
                {
                    if (itemElement.Name == EventItemElement)
                    {
                        subscription.ChildrenItems.Add(new EventItemDisplayItem { Name = (string)itemElement.Attribute(NameAttribute), NodeId = (string)itemElement.Attribute(NodeIdAttribute) });
                    }
                    else if (itemElement.Name == MonitoredItemElement)
                    {
                        subscription.ChildrenItems.Add(new MonitoredItemDisplayItem { Name = (string)itemElement.Attribute(NameAttribute), NodeId = (string)itemElement.Attribute(NodeIdAttribute) });
                    }
                }
                session.Subscriptions.Add(subscription);
            }
            return session;
        }
    }
}
