using System.Drawing;
using System.Resources;

namespace JanusGrid_Test01.Properties
{
    // Blank placeholder images for the toolbar, menus and pictures of Form1.
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("JanusGrid_Test01.Properties.Resources", typeof(Resources).Assembly));
        internal static Bitmap _222_512 => (Bitmap)ResourceManager.GetObject("_222_512");
        internal static Bitmap a_06_512 => (Bitmap)ResourceManager.GetObject("a_06_512");
        internal static Bitmap download__1_ => (Bitmap)ResourceManager.GetObject("download__1_");
        internal static Bitmap exit_icon => (Bitmap)ResourceManager.GetObject("exit_icon");
        internal static Bitmap Generate_keys_icon => (Bitmap)ResourceManager.GetObject("Generate_keys_icon");
        internal static Bitmap JPRS_banner_icon => (Bitmap)ResourceManager.GetObject("JPRS_banner_icon");
        internal static Bitmap lock_circle_green_512 => (Bitmap)ResourceManager.GetObject("lock_circle_green_512");
        internal static Bitmap log_Clear => (Bitmap)ResourceManager.GetObject("log_Clear");
        internal static Bitmap members => (Bitmap)ResourceManager.GetObject("members");
        internal static Bitmap New_file_icon => (Bitmap)ResourceManager.GetObject("New_file_icon");
        internal static Bitmap pngfind_com_sign_in_button_png_890070 => (Bitmap)ResourceManager.GetObject("pngfind_com_sign_in_button_png_890070");
        internal static Bitmap Save_icon => (Bitmap)ResourceManager.GetObject("Save_icon");
        internal static Bitmap User__1_ => (Bitmap)ResourceManager.GetObject("User__1_");
        internal static Bitmap user_mapping_512 => (Bitmap)ResourceManager.GetObject("user_mapping_512");
        internal static Bitmap userLog3 => (Bitmap)ResourceManager.GetObject("userLog3");
    }
}
