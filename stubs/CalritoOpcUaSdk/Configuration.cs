// Stand-in for the OPC UA SDK's application instance and configuration (no package registry serves that SDK); its licence check always refuses.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Calrito.Opc.Ua.Sdk.Configuration
{
	/// <summary>
	/// Security settings of an application: own, trusted and rejected certificate stores and the validator.
	/// </summary>
	public partial class ApplicationConfiguration
	{
		public ApplicationConfiguration()
		{
			string pki = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calrito", "pki");
			TrustedPeerCertificates = new DirectoryCertificateStore(Path.Combine(pki, "trusted"));
			RejectedCertificates = new DirectoryCertificateStore(Path.Combine(pki, "rejected"));
			ApplicationCertificate = new DirectoryCertificateStore(Path.Combine(pki, "own"));
			CertificateValidator = new CertificateValidator(TrustedPeerCertificates);
		}

		public DirectoryCertificateStore TrustedPeerCertificates { get; private set; }

		public DirectoryCertificateStore RejectedCertificates { get; private set; }

		/// <summary>
		/// The application's own store, for its instance certificate.
		/// </summary>
		public DirectoryCertificateStore ApplicationCertificate { get; private set; }

		public CertificateValidator CertificateValidator { get; private set; }

		/// <summary>
		/// Raised when an application instance has checked this configuration.
		/// </summary>
		public event EventHandler Validated;

		internal void Validate()
		{
			if (TrustedPeerCertificates == null || RejectedCertificates == null || CertificateValidator == null)
			{
				throw new ServiceResultException(StatusCodes.BadInternalError, "The security configuration is incomplete.");
			}

			EventHandler handler = Validated;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// The running application: its type, configuration and licence.
	/// </summary>
	public partial class ApplicationInstance
	{
		private ApplicationConfiguration m_configuration;

		public ApplicationType ApplicationType { get; set; }

		/// <summary>
		/// A configuration handed to the instance is validated at once.
		/// </summary>
		public ApplicationConfiguration ApplicationConfiguration
		{
			get { return m_configuration; }
			set
			{
				m_configuration = value;
				if (value != null)
				{
					value.Validate();
				}
			}
		}

		/// <summary>
		/// The licence check of the stand-in: no key is ever accepted.
		/// </summary>
		public bool ActivateLicense(LicenseFeature licenseFeature, string licenseKey)
		{
			return false;
		}

		/// <summary>
		/// HTTPS server certificates with errors go through the validator.
		/// </summary>
		public void SetUaValidationForHttps(CertificateValidator validator)
		{
			ServicePointManager.ServerCertificateValidationCallback = delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
			{
				if (errors == SslPolicyErrors.None)
				{
					return true;
				}
				try
				{
					validator.Validate(new X509Certificate2(certificate));
					return true;
				}
				catch (ServiceResultException)
				{
					return false;
				}
			};
		}
	}
}
