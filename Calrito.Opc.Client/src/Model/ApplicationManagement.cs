namespace Calrito.Opc.Client.Model
{
    using System;
    using System.IO;

    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// Files and settings of the application: the toolkit configuration, where the layout and the
    /// recently used projects are kept, and the project file extension.
    /// </summary>
    public class ApplicationManagement
    {
        public const string DefaultExt = "iod";

        public const string ProjectName = "Project";

        /// <summary>
        /// The folder of the application's own files under the user's local application data.
        /// </summary>
        private static string ApplicationDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calrito", "OpcClient"); }
        }

        public static string FilePathLayout
        {
            get { return Path.Combine(ApplicationDataPath, "Layout.xml"); }
        }

        public static string FilePathRecentlyUsedProjectsPath
        {
            get { return Path.Combine(ApplicationDataPath, "RecentlyUsedProjects.xml"); }
        }

        /// <summary>
        /// Sets up the toolkit configuration for this client: its own certificate and the trusted
        /// and rejected server certificates are kept under the application's own folder, and the
        /// configuration is validated (which creates the own certificate on the first start).
        /// </summary>
        public static void InitializeSimpleApi()
        {
            var security = Application.Configuration.Security;
            security.TrustedStorePath = Path.Combine(ApplicationDataPath, "pki", "trusted");
            security.RejectedStorePath = Path.Combine(ApplicationDataPath, "pki", "rejected");
            security.OwnStorePath = Path.Combine(ApplicationDataPath, "pki", "own");
            Application.Configuration.Validate();
        }
    }
}
