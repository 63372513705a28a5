namespace Calrito.Opc.Client.Model.Implementations
{
    using System.IO;
    using System.Windows;

    using ActiproSoftware.Windows.Controls.Docking;

    /// <summary>
    /// Opens the help file beside the program at a keyword; also hands the main window's dock site
    /// to the view models.
    /// </summary>
    public class HelpProvider
    {
        public const string HelpFileName = "Calrito.Opc.Client.chm";

        public DockSite DockSite { get; set; }

        public string HelpKeyword { get; set; }

        public void ShowHelpFile(object sender)
        {
            var helpFile = Path.Combine(Path.GetDirectoryName(typeof(HelpProvider).Assembly.Location), HelpFileName);
            if (!File.Exists(helpFile))
            {
                MessageBox.Show(string.Format("The help file \"{0}\" was not found.", helpFile), "Help", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            System.Windows.Forms.Help.ShowHelp(null, helpFile, System.Windows.Forms.HelpNavigator.KeywordIndex, HelpKeyword);
        }
    }
}
