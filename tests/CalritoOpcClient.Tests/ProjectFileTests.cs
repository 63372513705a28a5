/*
 * Round-trip tests for the project file, each run in its own temporary folder that the constructor
 * creates and Dispose deletes with all its contents; xUnit builds a new instance for each test and
 * disposes it afterwards. The first test saves one session holding a subscription with a monitored
 * item and an event item, then reads the file back. The second checks that LoadProject refills the
 * existing Sessions collection. The third checks that an XML file with a different root is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calrito.Opc.Client.Model.Implementations;
using Calrito.Opc.Client.Model.Project;
using Xunit;

namespace CalritoOpcClient.Tests
{
	public class ProjectFileTests : IDisposable
	{
		/// <summary>
		/// A fresh GUID, formatted without hyphens, keeps each test's folder apart from the others.
		/// </summary>
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public ProjectFileTests() => Directory.CreateDirectory(m_Dir);

		public void Dispose() => Directory.Delete(m_Dir, true);

		[Fact]
		public void SaveThenLoadKeepsSessionsSubscriptionsAndItems()
		{
			var project = new ProjectStructure();
			var subscription = new SubscriptionDisplayItem { Name = "Fast", PublishingInterval = 250.5 };
			subscription.ChildrenItems.Add(new MonitoredItemDisplayItem { Name = "Level", NodeId = "ns=2;s=Tank.Level" });
			subscription.ChildrenItems.Add(new EventItemDisplayItem { Name = "Alarms", NodeId = "i=2253" });
			var session = new SessionDisplayItem { Name = "Plant", EndpointUrl = "opc.tcp://localhost:4840" };
			session.Subscriptions.Add(subscription);
			project.Sessions.Add(session);
			Assert.True(project.ProjectIsModified);

			var path = Path.Combine(m_Dir, "plant.iod");
			// Save is expected to clear the modified flag and take the title from the file name
			// without its extension, so plant.iod gives plant.
			project.Save(path);
			Assert.False(project.ProjectIsModified);
			Assert.Equal("plant", project.ProjectTitle);

			var loaded = ProjectLoader.Load(path);
			var s = Assert.Single(loaded);
			// Comparing tuples checks both values in a single assert.
			Assert.Equal(("Plant", "opc.tcp://localhost:4840"), (s.Name, s.EndpointUrl));
			var sub = Assert.Single(s.Subscriptions);
			// The fractional interval 250.5 checks that the value is kept exactly and not rounded
			// to a whole number.
			Assert.Equal(("Fast", 250.5), (sub.Name, sub.PublishingInterval));
			Assert.Equal(new[] { "ns=2;s=Tank.Level" }, sub.ChildrenItems.OfType<MonitoredItemDisplayItem>().Select(i => i.NodeId));
			Assert.Equal(new[] { "i=2253" }, sub.ChildrenItems.OfType<EventItemDisplayItem>().Select(i => i.NodeId));
		}

		[Fact]
		public void LoadProjectKeepsTheSessionsCollection()
		{
			var project = new ProjectStructure();
			var sessions = project.Sessions;
			// The test expects the same collection object, with its contents replaced, so code
			// that holds the earlier reference sees the loaded sessions.
			project.LoadProject(Path.Combine(m_Dir, "a.iod"), new List<SessionDisplayItem> { new SessionDisplayItem { Name = "S" } });
			Assert.Same(sessions, project.Sessions);
			Assert.Single(project.Sessions);
			Assert.Equal("a", project.ProjectTitle);
			Assert.False(project.ProjectIsModified);
		}

		[Fact]
		public void LoadRejectsAFileThatIsNotAProject()
		{
			var path = Path.Combine(m_Dir, "layout.xml");
			// The file is well-formed XML, but its root is a dock layout rather than a project.
			File.WriteAllText(path, "<DockSiteLayout />");
			Assert.Throws<InvalidDataException>(() => ProjectLoader.Load(path));
		}
	}
}
