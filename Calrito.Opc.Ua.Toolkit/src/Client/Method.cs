namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// A method known to a session; the files use it as a type only.
    /// </summary>
    public class Method
    {
    }
}
