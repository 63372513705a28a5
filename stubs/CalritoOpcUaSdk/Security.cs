// Stand-in for the OPC UA SDK's certificate validation and certificate stores (no package registry serves that SDK).
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// A certificate store kept as DER files named by thumbprint in one directory.
	/// </summary>
	public partial class DirectoryCertificateStore
	{
		public DirectoryCertificateStore(string storePath)
		{
			StorePath = storePath;
		}

		public string StorePath { get; set; }

		private string FileName(X509Certificate2 certificate)
		{
			return Path.Combine(StorePath, certificate.Thumbprint + ".der");
		}

		public void Add(X509Certificate2 certificate)
		{
			Directory.CreateDirectory(StorePath);
			File.WriteAllBytes(FileName(certificate), certificate.RawData);
		}

		public bool Contains(X509Certificate2 certificate)
		{
			return File.Exists(FileName(certificate));
		}
	}

	public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

	/// <summary>
	/// The error found in a certificate; handlers set Accept to accept it anyway.
	/// </summary>
	public partial class CertificateValidationEventArgs : EventArgs
	{
		public CertificateValidationEventArgs(ServiceResult error, X509Certificate2 certificate)
		{
			Error = error;
			Certificate = certificate;
		}

		public ServiceResult Error { get; private set; }

		public X509Certificate2 Certificate { get; private set; }

		public bool Accept { get; set; }
	}

	/// <summary>
	/// Accepts certificates in the trusted store; for any other it raises CertificateValidation and
	/// fails unless a handler accepts.
	/// </summary>
	public partial class CertificateValidator
	{
		public CertificateValidator(DirectoryCertificateStore trustedStore)
		{
			TrustedStore = trustedStore;
		}

		public DirectoryCertificateStore TrustedStore { get; private set; }

		public event CertificateValidationEventHandler CertificateValidation;

		public void Validate(X509Certificate2 certificate)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException("certificate");
			}

			ServiceResult error;
			DateTime now = DateTime.Now;
			if (now < certificate.NotBefore || now > certificate.NotAfter)
			{
				error = new ServiceResult(StatusCodes.BadCertificateTimeInvalid, "The certificate is not valid at this time.");
			}
			else if (TrustedStore == null || !TrustedStore.Contains(certificate))
			{
				error = new ServiceResult(StatusCodes.BadCertificateUntrusted, "The certificate is not trusted.");
			}
			else
			{
				return;
			}

			CertificateValidationEventArgs e = new CertificateValidationEventArgs(error, certificate);
			CertificateValidationEventHandler handler = CertificateValidation;
			if (handler != null)
			{
				handler(this, e);
			}

			if (!e.Accept)
			{
				throw new ServiceResultException(error.StatusCode.Code, error.LocalizedText.Text);
			}
		}
	}
}
