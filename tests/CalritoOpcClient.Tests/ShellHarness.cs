/*
 * Builds a working ShellViewModel for tests without running its constructor. It allocates an empty
 * instance, then sets by reflection the container, the default project name, the pane collections
 * and every DelegateCommand<object> property. After that it loads the recent-project list and
 * calls the real Initialize. FakeDialogs goes into the same Unity container as the dialog service,
 * so tests script each answer and file name. Open and WaitForLoad block until the busy service
 * reports IsBusy false, which marks the end of a background project load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Calrito.Opc.Client;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Model.Implementations;
using Calrito.Opc.Client.Model.Project;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace CalritoOpcClient.Tests
{
	// Answers the dialogs ShellViewModel opens and records what it was asked.
	class FakeDialogs : IDialogService
	{
		/// <summary>
		/// Each yes/no/cancel prompt takes the next queued answer; an empty queue makes Dequeue
		/// throw, so a test enqueues one answer per prompt it expects.
		/// </summary>
		public Queue<DialogResult> Answers = new Queue<DialogResult>();
		/// <summary>
		/// A null name makes the matching dialog return false, as if cancelled.
		/// </summary>
		public string OpenFile, SaveFile;
		/// <summary>
		/// Counts every save dialog shown, cancelled ones included.
		/// </summary>
		public int SaveAsked;

		public bool ShowOpenFileDialog(FileDialogDescriptor d) { d.FileName = OpenFile; return OpenFile != null; }
		public bool ShowSaveFileDialog(FileDialogDescriptor d) { SaveAsked++; d.FileName = SaveFile; return SaveFile != null; }
		public DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption) => Answers.Dequeue();
	}

	// ShellViewModel's constructor subscribes to the WPF Application, which Mono lacks: the harness
	// does what the constructor does without that line, then runs the real Initialize.
	class ShellHarness
	{
		/// <summary>
		/// GetUninitializedObject skips constructors and field initializers, so every field the
		/// tests need is set below.
		/// </summary>
		public readonly ShellViewModel Shell = (ShellViewModel)FormatterServices.GetUninitializedObject(typeof(ShellViewModel));
		public readonly FakeDialogs Dialogs = new FakeDialogs();
		public readonly UnityContainer Container = new UnityContainer();

		public ShellHarness()
		{
			// The program's own registrations; only the dialog service is replaced.
			Bootstrapper.SingleInstances.Register(Container);
			// This registration follows the program's own, so it is the IDialogService the
			// container resolves.
			Container.RegisterInstance<IDialogService>(Dialogs);

			Field("_container").SetValue(Shell, Container);
			// NewProjectDiscardsOnNo expects a new empty project to carry this title.
			Field("NewProject").SetValue(Shell, "<Project name>");
			Shell.Tools = new ObservableCollection<INotifyPropertyChanged>();
			Shell.Documents = new ObservableCollection<INotifyPropertyChanged>();
			// Wires commands by naming convention: SaveProjectCommand runs
			// ExecuteSaveProjectCommand and is enabled by CanExecuteSaveProjectCommand when that
			// method exists, otherwise always.
			foreach (var property in typeof(ShellViewModel).GetProperties())
			{
				if (property.PropertyType != typeof(DelegateCommand<object>))
					continue;
				var name = property.Name;
				// Looked up once per property; null when ShellViewModel has no such method.
				var canExecute = Method("CanExecute" + name);
				property.SetValue(Shell, new DelegateCommand<object>(a => Call("Execute" + name, a),
					a => canExecute == null || (bool)canExecute.Invoke(Shell, new[] { a })));
			}
			Call("LoadRecentlyUsedProjects");
			Shell.Initialize();

			// Sessions_CollectionChanged activates a WPF dock window: not on Mono.
			Project.Sessions.CollectionChanged -= (NotifyCollectionChangedEventHandler)Delegate.CreateDelegate(
				typeof(NotifyCollectionChangedEventHandler), Shell, "Sessions_CollectionChanged");
		}

		public ProjectStructure Project => Shell.ProjectStructure;
		public IBusySpinnerControlService Busy => Container.Resolve<IBusySpinnerControlService>();
		public bool CloseProject() => (bool)Call("CloseProject");

		// OpenProject as the program runs it: on a BackgroundWorker, done when the busy flag drops.
		public void Open(string path) => WaitForLoad(() => Shell.OpenProject(path));

		/// <summary>
		/// Subscribes before start runs, so a busy flag that drops quickly is still seen; the test
		/// fails if it has not dropped within 10 seconds.
		/// </summary>
		public void WaitForLoad(Action start)
		{
			var done = new ManualResetEventSlim();
			PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == "IsBusy" && !Busy.IsBusy) done.Set(); };
			Busy.PropertyChanged += handler;
			start();
			Xunit.Assert.True(done.Wait(10000));
			Busy.PropertyChanged -= handler;
		}

		/// <summary>
		/// Method finds members by name, public or not; args are passed to Invoke unchanged.
		/// </summary>
		public object Call(string name, params object[] args) => Method(name).Invoke(Shell, args);

		static MethodInfo Method(string name) => typeof(ShellViewModel).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

		static FieldInfo Field(string name) => typeof(ShellViewModel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
