using System.Windows.Controls;

namespace Calrito.Opc.Client.ControlLibrary
{
    /// <summary>
    /// A toolbar button; it shows the image or text its XAML gives as content and raises Click
    /// like any button.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
