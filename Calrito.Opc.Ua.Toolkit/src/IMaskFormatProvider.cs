/*
 * Contract for turning a TraceMasks value, possibly several flags, into text.
 */
namespace Calrito.Opc.Ua.Toolkit
{
    public interface IMaskFormatProvider
    {
        string GetTraceMaskString(TraceMasks traceMask);
    }
}
