/*
 * Holds a numeric type identifier constant; the private constructor prevents instances.
 */
namespace Calrito.Opc.Ua.Toolkit.Constants 
{
    public class ObjectTypes
    {
        public const uint FolderType = 61;

        private ObjectTypes()
        {
        }
    }
}
