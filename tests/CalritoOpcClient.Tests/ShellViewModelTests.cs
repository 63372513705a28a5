/*
 * Each test gets a fresh temp folder with XDG_DATA_HOME under it and its own ShellHarness, so the
 * recent-projects file and any saved projects start empty; Dispose removes them. NewProjectFile
 * writes a one-session project whose subscription holds either an event item or a monitored item.
 * StoredRecent reads the paths back from the recent-projects XML, so tests can check both the
 * in-memory RecentlyProjects and what was written to disk. Most tests drive the shell through its
 * commands, the scripted dialogs and the busy-flag wait. The last few work on other view models
 * and on the toolkit's static configuration directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Calrito.Opc.Client.Certificates;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Implementations;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.ViewModels;
using Unity;
using Xunit;

namespace CalritoOpcClient.Tests
{
	// The recent-projects file lives under LocalApplicationData: each test points it at a fresh folder.
	public class ShellViewModelTests : IDisposable
	{
		/// <summary>
		/// Format "N" gives 32 hex digits with no hyphens, which is safe as a folder name.
		/// </summary>
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly ShellHarness h;

		public ShellViewModelTests()
		{
			Directory.CreateDirectory(m_Dir);
			// This must be set before the harness is built, because its constructor already reads
			// the recent-projects file.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_Dir, "data"));
			h = new ShellHarness();
		}

		public void Dispose() => Directory.Delete(m_Dir, true);

		string NewProjectFile(string name, bool withEvents = false)
		{
			var project = new ProjectStructure();
			var session = new SessionDisplayItem { Name = "S1", EndpointUrl = "opc.tcp://localhost:4840" };
			var subscription = new SubscriptionDisplayItem { Name = "Sub", PublishingInterval = 1000 };
			// The cast gives both branches of the conditional the common type BaseDisplayItem.
			subscription.ChildrenItems.Add(withEvents ? new EventItemDisplayItem { Name = "E", NodeId = "i=2253" } : (BaseDisplayItem)new MonitoredItemDisplayItem { Name = "M", NodeId = "i=2258" });
			session.Subscriptions.Add(subscription);
			project.Sessions.Add(session);
			// The file name without ".iod" becomes the project title after loading, e.g. "plant".
			var path = Path.Combine(m_Dir, name + ".iod");
			project.Save(path);
			return path;
		}

		/// <summary>
		/// Returns the text of each Name element under the root, in file order.
		/// </summary>
		string[] StoredRecent() => XDocument.Load(ApplicationManagement.FilePathRecentlyUsedProjectsPath).Root.Elements("Name").Select(e => e.Value).ToArray();

		[Fact]
		public void StartOpensTheDefaultPanes()
		{
			// Assert.Equal compares these in order, so the shell must hold the very instances the
			// container resolves, in this order.
			Assert.Equal(new object[] { h.Container.Resolve<IProjectViewModel>(), h.Container.Resolve<IMessageLogViewModel>(), h.Container.Resolve<IPropertiesViewModel>() }, h.Shell.Tools);
			Assert.Equal(new object[] { h.Container.Resolve<IConfigurationBrowseViewModel>(), h.Container.Resolve<IDataAccessDocumentViewModel>() }, h.Shell.Documents);
		}

		[Fact]
		public void StartWithProjectPathLoadsItRemembersItAndOpensEvents()
		{
			var path = NewProjectFile("plant", withEvents: true);
			// Open waits for the background load to finish before the assertions run.
			h.Open(path);

			Assert.Equal("S1", Assert.Single(h.Project.Sessions).Name);
			Assert.Equal("plant", h.Project.ProjectTitle);
			Assert.True(h.Project.Sessions[0].IsSelected);
			Assert.Equal(new[] { path }, StoredRecent());
			// The event item in this project is what opens the Events view.
			Assert.True(h.Shell.IsEventsViewOpen);
		}

		[Fact]
		public void FailedOpenLeavesRecentListAlone()
		{
			var path = NewProjectFile("good");
			h.Open(path);
			// Loading a missing file fails, and neither the in-memory list nor the stored file
			// changes.
			h.Open(Path.Combine(m_Dir, "missing.iod"));

			Assert.Equal(new[] { path }, h.Shell.RecentlyProjects);
			Assert.Equal(new[] { path }, StoredRecent());
		}

		[Fact]
		public void OpenExistingAsksForTheFileAndLoadsIt()
		{
			h.Dialogs.OpenFile = NewProjectFile("chosen");
			h.WaitForLoad(() => h.Shell.OpenExistingProjectCommand.Execute(null));
			Assert.Equal("chosen", h.Project.ProjectTitle);
		}

		[Fact]
		public void OpenRecentDropsAMissingFileAndLoadsAnExistingOne()
		{
			var path = NewProjectFile("recent");
			var missing = Path.Combine(m_Dir, "gone.iod");
			h.Shell.RecentlyProjects.Add(missing);
			// No WaitForLoad is needed here: for a missing file the entry is already gone when
			// Execute returns.
			h.Shell.OpenRecentlyUsedProjectCommand.Execute(missing);
			Assert.DoesNotContain(missing, h.Shell.RecentlyProjects);

			h.WaitForLoad(() => h.Shell.OpenRecentlyUsedProjectCommand.Execute(path));
			Assert.Equal("recent", h.Project.ProjectTitle);
		}

		[Fact]
		public void RecentListMovesReopenedToTopAndKeepsFive()
		{
			// Six files, p0 to p5.
			var paths = Enumerable.Range(0, 6).Select(i => NewProjectFile("p" + i)).ToList();
			foreach (var p in paths)
				h.Open(p);
			h.Open(paths[3]);

			// Opening p0 to p5 leaves p5, p4, p3, p2, p1, since only five are kept and p0 drops
			// out; reopening p3 moves it to the top.
			Assert.Equal(new[] { paths[3], paths[5], paths[4], paths[2], paths[1] }, h.Shell.RecentlyProjects);
			Assert.Equal(h.Shell.RecentlyProjects, StoredRecent());
		}

		[Fact]
		public void SaveAsksForANameOnlyWhileUntitledAndSaveAsAlways()
		{
			// Adding a session marks the still-untitled project as modified, so the first save
			// must ask for a file name.
			h.Project.Sessions.Add(new SessionDisplayItem { Name = "New" });
			h.Dialogs.SaveFile = Path.Combine(m_Dir, "first.iod");
			h.Shell.SaveProjectCommand.Execute(null);
			h.Shell.SaveProjectCommand.Execute(null);
			// The second save reuses the chosen name without a dialog.
			Assert.Equal(1, h.Dialogs.SaveAsked);
			Assert.Equal("New", ProjectLoader.Load(h.Dialogs.SaveFile).Single().Name);
			Assert.False(h.Project.ProjectIsModified);

			h.Dialogs.SaveFile = Path.Combine(m_Dir, "second.iod");
			h.Shell.SaveProjectAsCommand.Execute(null);
			Assert.Equal(2, h.Dialogs.SaveAsked);
			// Save As takes its title from the new file name and puts that path first in the
			// recent list.
			Assert.Equal("second", h.Project.ProjectTitle);
			Assert.Equal(h.Dialogs.SaveFile, h.Shell.RecentlyProjects[0]);
		}

		[Fact]
		public void CloseWithUnsavedChanges()
		{
			h.Project.Sessions.Add(new SessionDisplayItem { Name = "Unsaved" });

			// Cancel keeps the project open and makes CloseProject return false.
			h.Dialogs.Answers.Enqueue(DialogResult.Cancel);
			Assert.False(h.CloseProject());
			Assert.Single(h.Project.Sessions);

			// Yes, then the save dialog is cancelled: the project stays.
			h.Dialogs.Answers.Enqueue(DialogResult.Yes);
			// SaveFile is still null here, so the save dialog reports a cancel.
			Assert.False(h.CloseProject());
			Assert.Single(h.Project.Sessions);

			// Yes, and the save fails: the project stays.
			h.Dialogs.Answers.Enqueue(DialogResult.Yes);
			// The folder does not exist, so writing the file fails.
			h.Dialogs.SaveFile = Path.Combine(m_Dir, "no-such-dir", "x.iod");
			Assert.False(h.CloseProject());
			Assert.Single(h.Project.Sessions);

			h.Dialogs.Answers.Enqueue(DialogResult.Yes);
			h.Dialogs.SaveFile = Path.Combine(m_Dir, "kept.iod");
			Assert.True(h.CloseProject());
			Assert.Empty(h.Project.Sessions);
			Assert.Equal("Unsaved", ProjectLoader.Load(h.Dialogs.SaveFile).Single().Name);
		}

		[Fact]
		public void NewProjectDiscardsOnNo()
		{
			h.Open(NewProjectFile("old"));
			h.Project.Sessions.Add(new SessionDisplayItem { Name = "Extra" });
			// No discards the changes without a save dialog, and the file on disk keeps its single
			// session.
			h.Dialogs.Answers.Enqueue(DialogResult.No);
			h.Shell.NewEmptyProjectCommand.Execute(null);

			Assert.Empty(h.Project.Sessions);
			Assert.Equal("<Project name>", h.Project.ProjectTitle);
			Assert.False(h.Project.ProjectIsModified);
			Assert.Equal(0, h.Dialogs.SaveAsked);
			Assert.Single(ProjectLoader.Load(Path.Combine(m_Dir, "old.iod")));
		}

		[Fact]
		public void PaneTogglesCloseAndReopenTheSameViewModelAndRestoreReopensOnlyMissing()
		{
			var project = h.Container.Resolve<IProjectViewModel>();
			var log = h.Container.Resolve<IMessageLogViewModel>();
			// These panes start open, so each command closes its pane; the Events view starts
			// closed, so its command opens it.
			h.Shell.OpenProjectViewCommand.Execute(null);
			h.Shell.OpenMessageLogViewCommand.Execute(null);
			h.Shell.OpenConfigurationBrowseViewCommand.Execute(null);
			Assert.False(h.Shell.IsProjectViewOpen);
			Assert.True(log.IsCloseMessageLogView);
			Assert.False(h.Shell.IsConfigBrowseViewOpen);

			h.Shell.OpenEventsLogViewCommand.Execute(null);
			Assert.True(h.Shell.IsEventsViewOpen);

			// Restore reopens only the closed panes: Tools gets the same project view model back,
			// and Documents now also holds Events.
			h.Shell.RestoreDocumentsAndTools();
			Assert.Equal((3, 3), (h.Shell.Tools.Count, h.Shell.Documents.Count));
			Assert.Contains(project, h.Shell.Tools);
			Assert.False(log.IsCloseMessageLogView);
			Assert.True(h.Shell.IsConfigBrowseViewOpen && h.Shell.IsEventsViewOpen && h.Shell.IsPropertiesViewOpen && h.Shell.IsDataAccessViewOpen);
		}

		[Fact]
		public void LoadHidesCancelAndCancelTakesTheIndicatorDown()
		{
			h.Open(NewProjectFile("busy"));
			// The load did not ask for a cancel button, so cancel is disabled once the load has
			// ended.
			Assert.False(h.Shell.CancelBusyIndicatorCommand.CanExecute(null));

			h.Busy.ShowCancelOnBusy = true;
			h.Busy.IsBusy = true;
			Assert.True(h.Shell.CancelBusyIndicatorCommand.CanExecute(null));
			h.Shell.CancelBusyIndicatorCommand.Execute(null);
			Assert.False(h.Busy.IsBusy);
		}

		[Fact]
		public void CertificateApprovalOkAcceptsCancelDoesNot()
		{
			// BeginEdit comes first; OK sets ShowDialogResult to true and Cancel sets it to false.
			var ok = new CertificateApprovalViewModel();
			ok.BeginEdit();
			ok.OkCommand.Execute(null);
			Assert.True(ok.ShowDialogResult);

			var cancel = new CertificateApprovalViewModel();
			cancel.BeginEdit();
			cancel.CancelCommand.Execute(null);
			Assert.False(cancel.ShowDialogResult);
		}

		[Fact]
		public void EditAddAppendsASessionOnThisMachineAndMarksTheProjectModified()
		{
			// The new session gets a localhost endpoint, becomes the only selected item and marks
			// the project modified.
			ProjectCommands.AddSessionCommand.Execute(null);
			var session = Assert.Single(h.Project.Sessions);
			Assert.StartsWith("opc.tcp://localhost:", session.EndpointUrl);
			Assert.Equal(new[] { session }, h.Project.SelectedItems);
			Assert.True(h.Project.ProjectIsModified);
		}

		[Fact]
		public void SelectingATreeItemShowsItInTheProperties()
		{
			h.Open(NewProjectFile("tree"));
			var session = h.Project.Sessions[0];
			var item = session.Subscriptions[0].ChildrenItems[0];
			// The session is deselected first so that only the child item remains selected.
			session.IsSelected = false;
			item.IsSelected = true;
			Assert.Equal(new[] { item }, h.Project.SelectedItems);

			var added = new SubscriptionDisplayItem { Name = "Later" };
			// An item added after loading must also update the selection when it is selected.
			session.Subscriptions.Add(added);
			added.IsSelected = true;
			Assert.Equal(new[] { added }, h.Project.SelectedItems);
		}

		[Fact]
		public void AboutShowsTheVersionAndCopyrightOfAssemblyVersionInfo()
		{
			var client = typeof(AboutBoxViewModel).Assembly;
			// throwOnError true makes a missing type fail the test instead of returning null.
			var info = client.GetType("AssemblyVersionInfo", true);
			var about = new AboutBoxViewModel();
			about.Initialize(client.Location);
			Assert.Equal(info.GetField("CurrentVersion").GetValue(null), about.Version);
			Assert.Equal(info.GetField("Copyright").GetValue(null), about.Copyright);
			Assert.Equal(about.Version, typeof(Calrito.Opc.Ua.Toolkit.Application).Assembly.GetName().Version.ToString());
		}

		[Fact]
		public void SettingsOkWritesTheToolkitConfigurationAndRefusesABadTimeout()
		{
			// This is the toolkit's global configuration; the test writes the original timeout
			// back at the end.
			var config = Calrito.Opc.Ua.Toolkit.Application.Configuration;
			var before = config.Client.DiscoveryOperationTimeout;
			var settings = new Calrito.Opc.Client.ViewModels.ApplicationSettingsManagementViewModel();
			settings.BeginEdit();
			Assert.Equal(before, settings.DiscoveryOperationTimeout);

			// A zero timeout is refused: ShowDialogResult stays null and the configuration keeps
			// its old value.
			settings.DiscoveryOperationTimeout = 0;
			settings.OkCommand.Execute(null);
			Assert.Null(settings.ShowDialogResult);
			Assert.Equal(before, config.Client.DiscoveryOperationTimeout);

			// One more than the original is accepted and written through to the configuration.
			settings.DiscoveryOperationTimeout = before + 1;
			settings.OkCommand.Execute(null);
			Assert.True(settings.ShowDialogResult);
			Assert.Equal(before + 1, config.Client.DiscoveryOperationTimeout);
			config.Client.DiscoveryOperationTimeout = before;
		}
	}
}
