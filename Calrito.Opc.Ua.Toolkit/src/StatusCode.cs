namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    ///   A code indicating the outcome of an operation performed on a server.
    /// </summary>
    /// <remarks>
    ///   <para>
    ///     A status code can be used to indicate the result of an operation a client requests from a server.
    ///     For example, a status code can indicate that the server could not process the client's request because of some condition on the server.
    ///   </para>
    ///   <para>
    ///     After the operation is performed, a server returns a status code as part of its response to a client's request.
    ///   </para>
    /// </remarks>
    public class StatusCode
    {
        #region Constructors
        /// <summary>
        ///   Initializes a new instance of the <see cref="StatusCode"/> class.
        /// </summary>
        /// <remarks>
        ///   The status code value is set to Good (0)
        /// </remarks>
        public StatusCode()
        {
            // Zero is the Good code, so a default instance passes IsGood.
            Wrapped = new Calrito.Opc.Ua.Sdk.StatusCode(StatusCodes.Good);
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="StatusCode"/> class
        /// </summary>
        /// <param name="statusCode">
        ///   The status code.
        /// </param>
        internal StatusCode(Calrito.Opc.Ua.Sdk.StatusCode statusCode)
        {
            // The SDK instance is shared, not copied, so setting Code on this wrapper also changes
            // it for the SDK side.
            Wrapped = statusCode;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="StatusCode"/> class.
        /// </summary>
        /// <param name="code">The status.</param>
        public StatusCode(uint code)
        {
            Wrapped = new Calrito.Opc.Ua.Sdk.StatusCode(code);
        }
        #endregion

        #region Internal members
        /// <summary>
        ///   The wrapped status code.
        /// </summary>
        private Calrito.Opc.Ua.Sdk.StatusCode m_wrapped;

        /// <summary>
        ///   The wrapped status code.
        /// </summary>
        internal Calrito.Opc.Ua.Sdk.StatusCode Wrapped
        {
            get
            {
                return this.m_wrapped;
            }

            set
            {
                this.m_wrapped = value;
            }
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets the status code.
        /// </summary>
        public uint Code
        {
            get
            {
                return this.m_wrapped.Code;
            }

            set
            {
                // Writes through to the wrapped SDK instance, so every holder of that instance
                // sees the new code.
                this.m_wrapped.Code = value;
            }
        }

        /// <summary>
        /// Gets the status name.
        /// </summary>
        public string Name
        {
            get
            {
                // Codes without a known browse name fall back to hex, for example 2147549184
                // becomes "0x80010000"; the name is never empty.
                string name = GetBrowseName(Code);

                if (string.IsNullOrEmpty(name))
                {
                    return "0x" + Code.ToString("X");
                }

                return name;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        ///   Determines whether the specified StatusCode object is good.
        /// </summary>
        /// <param name="code">
        ///   The StatusCode object to check.
        /// </param>
        /// <returns>
        ///   If <paramref name="code"/> is <c>null</c> an exception will be thrown, otherwise it returns <c>true</c> if the given
        ///   status code is good; otherwise, returns <c>false</c>.
        /// </returns>
        public static bool IsGood(StatusCode code)
        {
            // A null code throws instead of counting as bad, so callers cannot treat a missing
            // result as any severity.
            if (code == null)
            {
                throw new System.ArgumentNullException("code");
            }

            // Severity comes from the SDK check on the wrapped value, so these three checks agree
            // with the SDK's own classification.
            return Calrito.Opc.Ua.Sdk.StatusCode.IsGood(code.Wrapped);
        }

        /// <summary>
        ///   Determines whether the specified StatusCode object is uncertain.
        /// </summary>
        /// <param name="code">
        ///   The StatusCode object to check.
        /// </param>
        /// <returns>
        ///   If <paramref name="code"/> is <c>null</c> an exception will be thrown, otherwise it returns <c>true</c> if the specified
        ///   StatusCode object is uncertain; otherwise, returns <c>false</c>.
        /// </returns>
        public static bool IsUncertain(StatusCode code)
        {
            if (code == null)
            {
                throw new System.ArgumentNullException("code");
            }

            return Calrito.Opc.Ua.Sdk.StatusCode.IsUncertain(code.Wrapped);
        }

        /// <summary>
        ///   Determines whether the specified StatusCode object is bad.
        /// </summary>
        /// <param name="code">
        ///   The StatusCode object to check.
        /// </param>
        /// <returns>
        ///   If <paramref name="code"/> is <c>null</c> an exception will be thrown, otherwise it returns <c>true</c> if the specified
        ///   StatusCode object is bad; otherwise, returns <c>false</c>.
        /// </returns>
        public static bool IsBad(StatusCode code)
        {
            if (code == null)
            {
                throw new System.ArgumentNullException("code");
            }

            return Calrito.Opc.Ua.Sdk.StatusCode.IsBad(code.Wrapped);
        }

        /// <summary>
        /// Returns the name of the specified status code.
        /// </summary>
        /// <param name="identifier">The status.</param>
        /// <returns>
        /// The browse name.
        /// </returns>
        public static string GetBrowseName(uint identifier)
        {
            // The lookup is fully delegated; what it returns for an unknown code is decided by the
            // SDK, and Name treats null or empty as unknown.
            return Calrito.Opc.Ua.Sdk.StatusCodes.GetBrowseName(identifier);
        }

        /// <summary>
        /// Gets a list of all browse names for all status codes.
        /// </summary>
        /// <returns>
        /// An array of browse names for all StatusCodes.
        /// </returns>
        public static string[] GetBrowseNames()
        {
            return Calrito.Opc.Ua.Sdk.StatusCodes.GetBrowseNames();
        }

        /// <summary>
        /// Returns the identifier for the specified browse name.
        /// </summary>
        /// <param name="browseName">Name of the browse.</param>
        /// <returns>
        /// The identifier for the specified browse name.
        /// </returns>
        public static uint GetIdentifier(string browseName)
        {
            // The reverse lookup is also delegated, so the result for an unknown or null name is
            // decided by the SDK.
            return Calrito.Opc.Ua.Sdk.StatusCodes.GetIdentifier(browseName);
        }

        /// <summary>
        /// Checks if is good.
        /// </summary>
        /// <returns></returns>
        public bool IsGood()
        {
            // Instance forms pass this, so the null check never fires here; there is no instance
            // IsBad, so use the static one.
            return IsGood(this);
        }

        /// <summary>
        /// Checks if is uncertain.
        /// </summary>
        /// <returns></returns>
        public bool IsUncertain()
        {
            return IsUncertain(this);
        }

        /// <summary>
        /// Returns the code as string.
        /// </summary>
        /// <returns>The code as string.</returns>
        public override string ToString()
        {
            // Text comes from the SDK value, which may differ from Name.
            return Wrapped.ToString();
        }
        #endregion
    }
}
