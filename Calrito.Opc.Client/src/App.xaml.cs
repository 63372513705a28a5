/*
 * Starts the WPF application by hooking the toolkit's certificate-created event, initializing the
 * toolkit and running the Prism bootstrapper, then opens a project if one is given on the command
 * line. An UnauthorizedAccessException during startup ends the application with exit code 0 and no
 * message; any other exception is shown in a message box before shutdown.
 */
using System;
using System.Windows;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Ua.Toolkit;

namespace Calrito.Opc.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                // Hooked before InitializeSimpleApi runs, so a certificate created during that
                // call is still reported to the user.
                Calrito.Opc.Ua.Toolkit.Application.Configuration.ApplicationInstanceCertificateCreated += new EventHandler<CreateApplicationInstanceCertificateEventArgs>(Configuration_OnCreateApplicationInstanceCertificate);

                ApplicationManagement.InitializeSimpleApi();

                // kick start prism
                //
                var bootstrapper = new Bootstrapper();

                bootstrapper.Run();

                // Only the first argument is used as a project path; any further arguments are
                // ignored.
                if (e.Args.Length > 0)
                {
                    bootstrapper.StartWithProject(e.Args[0]);
                }

                // Set only after the shell exists; Bootstrapper makes the shell the main window,
                // so closing it ends the application.
                ShutdownMode = ShutdownMode.OnMainWindowClose;
            }
            catch (UnauthorizedAccessException)
            {
                Shutdown(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
                Shutdown();
            }
        }

        void Configuration_OnCreateApplicationInstanceCertificate(object sender, CreateApplicationInstanceCertificateEventArgs e)
        {
            MessageBox.Show(e.Message, "Missing Application Instance Certificate", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
