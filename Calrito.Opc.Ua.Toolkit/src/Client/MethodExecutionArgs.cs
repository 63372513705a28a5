using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// Carries the result of a method call to a completion handler. Cookie is returned exactly as
    /// the caller passed it, so the caller can match results to calls.
    /// </summary>
    public class MethodExecutionArgs : EventArgs
    {

        /// <summary>
        /// constructor of MethodExecutionArgs
        /// </summary>
        internal MethodExecutionArgs(List<object> outputParameters, StatusCode result, object cookie)
        {
            this.OutputParameters = outputParameters;
            this.Result = result;
            this.Cookie = cookie;
        }

        /// <summary>
        /// gets the output parameters
        /// </summary>
        public List<object> OutputParameters { get; private set; }

        /// <summary>
        /// the status code for the execution, gets the status code
        /// </summary>
        public StatusCode Result { get; private set; }

        /// <summary>
        /// an object that sender set to method calling, gets the cookie
        /// </summary>
        public object Cookie { get; private set; }
    }
}
