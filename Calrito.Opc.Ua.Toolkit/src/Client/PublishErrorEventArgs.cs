/*
 * Copies a publish error's sequence number, status and subscription id from the SDK event into
 * read-only toolkit properties.
 */
namespace Calrito.Opc.Ua.Toolkit.Client
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using sdkClient = Calrito.Opc.Ua.Sdk.Client;

    public class PublishErrorEventArgs : EventArgs
    {
        internal PublishErrorEventArgs(sdkClient.PublishErrorEventArgs args)
        {
            // Null SDK args leave every property at its default.
            if (args != null)
            {
                SequenceNumber = args.SequenceNumber;
                // A missing SDK status becomes a default-constructed StatusCode, so Status is set
                // whenever args is non-null.
                if (args.Status != null)
                {
                    Status = new StatusCode(args.Status.StatusCode);
                }
                else
                {
                    Status = new StatusCode();
                }
                SubscriptionId = args.SubscriptionId;
            }
        }

        public uint SequenceNumber
        {
            get;
            private set;
        }

        public StatusCode Status
        {
            get;
            private set;
        }

        public uint SubscriptionId
        {
            get;
            private set;
        }
    }
}
