// Stand-in for the OPC UA SDK's application instance certificate check (no package registry serves that SDK); BouncyCastle makes the certificates (the application's and the stand-in servers').
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Calrito.Opc.Ua.Sdk.Configuration
{
	public partial class ApplicationInstance
	{
		/// <summary>
		/// Looks for the instance certificate (a PKCS #12 file with the private key, named by
		/// thumbprint) in the own store of the configuration; when there is
		/// none, creates a self-signed one (see CreateCertificate) and stores it there.
		/// Returns true when a certificate was created.
		/// </summary>
		public bool CheckApplicationInstanceCertificate()
		{
			string storePath = m_configuration.ApplicationCertificate.StorePath;
			if (Directory.Exists(storePath) && Directory.GetFiles(storePath, "*.pfx").Length > 0)
			{
				return false;
			}

			SecureRandom random = new SecureRandom();
			AsymmetricCipherKeyPair keys;
			X509Certificate certificate = CreateCertificate(ApplicationType, random, out keys);

			Pkcs12Store store = new Pkcs12StoreBuilder().Build();
			store.SetKeyEntry("ApplicationInstance", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
			Directory.CreateDirectory(storePath);
			string thumbprint = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificate.GetEncoded()).Thumbprint;
			using (FileStream file = File.Create(Path.Combine(storePath, thumbprint + ".pfx")))
			{
				store.Save(file, new char[0], random);
			}
			return true;
		}

		/// <summary>
		/// A self-signed certificate (RSA 2048, SHA-256, valid 20 years) of an application of the
		/// type on this machine (DC names the machine), with its keys.
		/// </summary>
		internal static X509Certificate CreateCertificate(ApplicationType applicationType, SecureRandom random, out AsymmetricCipherKeyPair keys)
		{
			RsaKeyPairGenerator keyGenerator = new RsaKeyPairGenerator();
			keyGenerator.Init(new KeyGenerationParameters(random, 2048));
			keys = keyGenerator.GenerateKeyPair();

			X509Name name = new X509Name("CN=OPC UA " + applicationType + ", DC=" + Environment.MachineName);
			X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
			generator.SetSerialNumber(BigInteger.ProbablePrime(64, random));
			generator.SetIssuerDN(name);
			generator.SetSubjectDN(name);
			generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			generator.SetNotAfter(DateTime.UtcNow.AddYears(20));
			generator.SetPublicKey(keys.Public);
			return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, random));
		}
	}
}
