namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// Thin wrapper so public APIs take a toolkit type; a null SDK factory is replaced by a new
    /// empty one.
    /// </summary>
    public class EncodeableFactory
    {
        /// <summary>
        /// the wrapped factory
        /// </summary>
        private Calrito.Opc.Ua.Sdk.EncodeableFactory m_wrapped;

        // Constructors
        /// <summary>
        /// constructor of EncodeableFactory
        /// </summary>
        public EncodeableFactory()
        {
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EncodeableFactory();
        }

        /// <summary>
        /// constructor of EncodeableFactory
        /// </summary>
        internal EncodeableFactory(Calrito.Opc.Ua.Sdk.EncodeableFactory factory)
        {
            if (factory != null)
            {
                m_wrapped = factory;
            }
            else
            {
                m_wrapped = new Calrito.Opc.Ua.Sdk.EncodeableFactory();
            }
        }

        // Properties
        /// <summary>
        /// gets the wrapped SDK factory
        /// </summary>
        internal Calrito.Opc.Ua.Sdk.EncodeableFactory Wrapped
        {
            get { return this.m_wrapped; }
        }
    }
}
