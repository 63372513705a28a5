/*
 * Wraps an SDK DiagnosticInfo. The scalar properties read and write the SDK object directly. The
 * inner status code and inner diagnostic info are kept as cached wrappers, and each getter
 * rebuilds its wrapper when the SDK object now holds a different reference. A setter updates both
 * the cache and the SDK object.
 */
using System;

namespace Calrito.Opc.Ua.Toolkit
{
    public class DiagnosticInfo
    {
        // Private Fields
        private StatusCode m_innerStatusCode;
        private DiagnosticInfo m_innerDiagnosticInfo;
        private Calrito.Opc.Ua.Sdk.DiagnosticInfo m_wrapped;

        // Constructors
        public DiagnosticInfo()
        {
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.DiagnosticInfo();
        }

        /// <summary>
        /// A null argument gives a fresh default SDK object, so m_wrapped is never null.
        /// </summary>
        internal DiagnosticInfo(Calrito.Opc.Ua.Sdk.DiagnosticInfo diagnosticInfo)
        {
            if (diagnosticInfo == null)
            {
                this.m_wrapped = new Calrito.Opc.Ua.Sdk.DiagnosticInfo();
            }
            else
            {
                this.m_wrapped = diagnosticInfo;
            }
        }

        // Properties
        public int NamespaceUri
        {
            get { return this.m_wrapped.NamespaceUri; }
            set { this.m_wrapped.NamespaceUri = value; }
        }

        public int SymbolicId
        {
            get { return this.m_wrapped.SymbolicId; }
            set { this.m_wrapped.SymbolicId = value; }
        }

        public int Locale
        {
            get { return this.m_wrapped.Locale; }
            set { this.m_wrapped.Locale = value; }
        }

        public int LocalizedText
        {
            get { return this.m_wrapped.LocalizedText; }
            set { this.m_wrapped.LocalizedText = value; }
        }

        public String AdditionalInfo
        {
            get { return this.m_wrapped.AdditionalInfo; }
            set { this.m_wrapped.AdditionalInfo = value; }
        }

        public StatusCode InnerStatusCode
        {
            get
            {
                // Rebuilds the wrapper when there is no cache or when the SDK reference differs
                // from the cached one, so this getter never returns null. For example, after a set
                // to null the cache is null, so the next get wraps the default status code the
                // setter stored.
                if ((this.m_innerStatusCode != null && this.m_innerStatusCode.Wrapped != this.m_wrapped.InnerStatusCode) || this.m_innerStatusCode == null)
                {
                    this.m_innerStatusCode = new StatusCode(this.m_wrapped.InnerStatusCode);
                }
                return this.m_innerStatusCode;
            }
            set
            {
                this.m_innerStatusCode = value;
                // Null is turned into a new default SDK status code rather than stored as null.
                if (this.m_innerStatusCode != null)
                    this.m_wrapped.InnerStatusCode = this.m_innerStatusCode.Wrapped;
                else
                    this.m_wrapped.InnerStatusCode = new Calrito.Opc.Ua.Sdk.StatusCode();
            }
        }

        public DiagnosticInfo InnerDiagnosticInfo
        {
            get
            {
                // Unlike the status code, a null inner diagnostic is reported as null. A wrapper
                // is built only when the SDK holds one that differs from the cached one or is not
                // cached yet.
                if ((this.m_innerDiagnosticInfo != null && this.m_innerDiagnosticInfo.Wrapped != this.m_wrapped.InnerDiagnosticInfo) || (this.m_innerDiagnosticInfo == null && this.m_wrapped.InnerDiagnosticInfo != null))
                {
                    this.m_innerDiagnosticInfo = new DiagnosticInfo(this.m_wrapped.InnerDiagnosticInfo);
                }
                return this.m_innerDiagnosticInfo;
            }
            set
            {
                this.m_innerDiagnosticInfo = value;
                // Null clears the SDK reference, so the getter then returns null.
                if (this.m_innerDiagnosticInfo != null)
                    this.m_wrapped.InnerDiagnosticInfo = this.m_innerDiagnosticInfo.Wrapped;
                else
                    this.m_wrapped.InnerDiagnosticInfo = null;
            }
        }

        internal Calrito.Opc.Ua.Sdk.DiagnosticInfo Wrapped
        {
            get { return this.m_wrapped; }
        }

        // Public Methods
        public override string ToString()
        {
            return this.m_wrapped.ToString();
        }
    }
}
