namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// The validator that raised a certificate validation event
	/// </summary>
	public class CertificateValidator
	{
		internal CertificateValidator(Calrito.Opc.Ua.Sdk.CertificateValidator validator)
		{
			Wrapped = validator;
		}

		internal Calrito.Opc.Ua.Sdk.CertificateValidator Wrapped { get; private set; }
	}
}
