using System;
using System.Security.Cryptography.X509Certificates;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// The configuration of the OPC UA application: security, client and trace settings
	/// </summary>
	public class ApplicationConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates the configuration with its default settings. Once an application instance has
		/// validated it, the Application hooks its certificate validation handler.
		/// </summary>
		public ApplicationConfiguration()
		{
			InternalApplicationConfiguration = new Calrito.Opc.Ua.Sdk.Configuration.ApplicationConfiguration();
			Security = new SecurityConfiguration(InternalApplicationConfiguration);
			Client = new ClientConfiguration();
			Trace = new TraceConfiguration();

			InternalApplicationConfiguration.Validated += delegate { Application.OnConfigurationValidated(); };
		}
		#endregion

		#region Public members
		/// <summary>
		/// The certificate stores
		/// </summary>
		public SecurityConfiguration Security { get; private set; }

		/// <summary>
		/// The client settings
		/// </summary>
		public ClientConfiguration Client { get; private set; }

		/// <summary>
		/// The trace filter settings
		/// </summary>
		public TraceConfiguration Trace { get; private set; }

		/// <summary>
		/// Raised when an application instance certificate is created for the application
		/// </summary>
		public event EventHandler<CreateApplicationInstanceCertificateEventArgs> ApplicationInstanceCertificateCreated;

		/// <summary>
		/// Validates the configuration with the application instance, once its stores are set. When
		/// the own store holds no application instance certificate, one is created there and
		/// ApplicationInstanceCertificateCreated is raised.
		/// </summary>
		public void Validate()
		{
			Application.ApplicationInstance.ApplicationConfiguration = InternalApplicationConfiguration;
			if (Application.ApplicationInstance.CheckApplicationInstanceCertificate() && ApplicationInstanceCertificateCreated != null)
			{
				ApplicationInstanceCertificateCreated(this, new CreateApplicationInstanceCertificateEventArgs(String.Format(
					"A new application instance certificate was created in \"{0}\".", Security.OwnStorePath)));
			}
		}
		#endregion

		#region Internal members
		/// <summary>
		/// The SDK configuration handed to the application instance
		/// </summary>
		internal Calrito.Opc.Ua.Sdk.Configuration.ApplicationConfiguration InternalApplicationConfiguration { get; private set; }
		#endregion
	}

	/// <summary>
	/// The own, trusted and rejected certificate stores (directories of certificate files)
	/// </summary>
	public class SecurityConfiguration
	{
		private Calrito.Opc.Ua.Sdk.Configuration.ApplicationConfiguration m_configuration;

		internal SecurityConfiguration(Calrito.Opc.Ua.Sdk.Configuration.ApplicationConfiguration configuration)
		{
			m_configuration = configuration;
		}

		/// <summary>
		/// The directory of the application's own instance certificate
		/// </summary>
		public string OwnStorePath
		{
			get { return m_configuration.ApplicationCertificate.StorePath; }
			set { m_configuration.ApplicationCertificate.StorePath = value; }
		}

		/// <summary>
		/// The directory of the trusted certificates
		/// </summary>
		public string TrustedStorePath
		{
			get { return m_configuration.TrustedPeerCertificates.StorePath; }
			set { m_configuration.TrustedPeerCertificates.StorePath = value; }
		}

		/// <summary>
		/// The directory of the rejected certificates
		/// </summary>
		public string RejectedStorePath
		{
			get { return m_configuration.RejectedCertificates.StorePath; }
			set { m_configuration.RejectedCertificates.StorePath = value; }
		}

		/// <summary>
		/// Adds the certificate to the trust store, so it is accepted from now on
		/// </summary>
		public void AddCertificateToTrustStore(X509Certificate2 certificate)
		{
			m_configuration.TrustedPeerCertificates.Add(certificate);
		}

		/// <summary>
		/// Adds the certificate to the rejected store
		/// </summary>
		public void AddCertificateToRejectedStore(X509Certificate2 certificate)
		{
			m_configuration.RejectedCertificates.Add(certificate);
		}
	}

	/// <summary>
	/// Client settings
	/// </summary>
	public class ClientConfiguration
	{
		internal ClientConfiguration()
		{
			DiscoveryOperationTimeout = 10000;
		}

		/// <summary>
		/// The timeout of discovery calls, in milliseconds
		/// </summary>
		public int DiscoveryOperationTimeout { get; set; }
	}

	/// <summary>
	/// Which trace messages reach Application.TraceEvent: those at Tracelevel or more severe, in
	/// an area of TraceMask
	/// </summary>
	public class TraceConfiguration
	{
		internal TraceConfiguration()
		{
			Tracelevel = TraceLevels.Warning;
			TraceMask = UInt32.MaxValue;
		}

		/// <summary>
		/// The least severe level passed on
		/// </summary>
		public TraceLevels Tracelevel { get; set; }

		/// <summary>
		/// The areas passed on, a combination of <see cref="TraceMasks"/>
		/// </summary>
		public uint TraceMask { get; set; }

		/// <summary>
		/// The provider handed to the trace events to format their masks
		/// </summary>
		public MaskProviderWrapper MaskProviderWrapper { get; set; }
	}
}
