using System;
using System.Security.Cryptography.X509Certificates;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Provides event data for the validation of a certificate; the handler sets ValidationOption
	/// </summary>
	public class CertificateValidationEventArgs : EventArgs
	{
		internal CertificateValidationEventArgs(Calrito.Opc.Ua.Sdk.CertificateValidationEventArgs args)
		{
			Certificate = args.Certificate;
			ValidationOption = CertificateValidationOption.Reject;
		}

		/// <summary>
		/// The certificate to validate
		/// </summary>
		public X509Certificate2 Certificate { get; private set; }

		/// <summary>
		/// How the certificate is handled; Reject unless the handler chooses otherwise
		/// </summary>
		public CertificateValidationOption ValidationOption { get; set; }
	}
}
