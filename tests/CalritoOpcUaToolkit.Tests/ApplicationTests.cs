/*
 * Exercises the static Application entry points against local test servers and temporary
 * directories. It covers endpoint lookup and discovery, trace routing by level and mask,
 * interactive certificate validation with trust and reject stores, creation of the instance
 * certificate, and license activation. Application and its Configuration are process-wide, so each
 * test sets the configuration values it depends on, then removes its handlers and deletes its
 * files in finally blocks. Later tests therefore start from a known state. Two helpers build the
 * server descriptions and the registrations that the discovery server hands back to the client.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Calrito.Opc.Ua.Toolkit;
using Xunit;
using Sdk = Calrito.Opc.Ua.Sdk;

// Application is static: its tests must not run beside each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalritoOpcUaToolkit.Tests
{
	public class ApplicationTests
	{
		// A self-signed certificate (CN=StandInServer), valid until 2125.
		const string CertificateDer = "MIICDjCCAXegAwIBAgIUCexnFzj4wdXpUplujjcDuKA87FswDQYJKoZIhvcNAQELBQAwGDEWMBQGA1UEAwwNU3RhbmRJblNlcnZlcjAgFw0yNjEyMTMxNTI5MTFaGA8yMTI2MTExOTE1MjkxMVowGDEWMBQGA1UEAwwNU3RhbmRJblNlcnZlcjCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEA0pV1m0GvkYvv8PfepPIcJGrdrZnk7cwgGcYC9Zy1rFjp3RTB0yVEEQ6S2pjXnsfoEbJG+EDJDzXboBtnbk1StBEXzVir5NwGUukde00RiqBrciWbemRinsvxk7mSr9MhMq3CGUWlLr0ZQYsTsRWoBbG1pd6a3GbfgI9PbHLsnIcCAwEAAaNTMFEwHQYDVR0OBBYEFOy/jdnKt/VQs0M4FdivLIlSj0veMB8GA1UdIwQYMBaAFOy/jdnKt/VQs0M4FdivLIlSj0veMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEAC1A8ld1tjqptjUE/scSDnkRBMF+3l7+x1ZxY3mmPpUCs+ZdF1a/iQRvaFqEOd2lEHwH0zCCWg4A/9i3J2POo43xJmJiCTsqZ62zKjtQOKt6n+UUy131ueHZMmpWaISbJscLAZGcDPMuLGZSmkAbzd4qHsiq/MbLH68DBgPmiy0I=";

		/// <summary>
		/// Starts a test server whose description lists its own URL as its only discovery URL. Its
		/// endpoints are exactly the given URLs, in that order, and with no URLs it has none.
		/// </summary>
		static Sdk.StandInServer StartServer(string url, Sdk.ApplicationType type, params string[] endpointUrls)
		{
			var description = new Sdk.ApplicationDescription { ApplicationType = type, ApplicationUri = "urn:" + url, ProductUri = "urn:test", ApplicationName = new Sdk.LocalizedText(url) };
			description.DiscoveryUrls.Add(url);
			return new Sdk.StandInServer(url, description, endpointUrls.Select(u => new Sdk.EndpointDescription { EndpointUrl = u }));
		}

		/// <summary>
		/// Builds a registration holding only a type and discovery URLs, which is all that
		/// discovery reads from a registered server.
		/// </summary>
		static Sdk.ApplicationDescription Registered(Sdk.ApplicationType type, params string[] discoveryUrls)
		{
			var description = new Sdk.ApplicationDescription { ApplicationType = type };
			description.DiscoveryUrls.AddRange(discoveryUrls);
			return description;
		}

		[Fact]
		public void GetEndpointsAndDiscoverServers()
		{
			using (StartServer("opc.tcp://localhost:48401", Sdk.ApplicationType.Server, "opc.tcp://localhost:48401/a", "opc.tcp://localhost:48401/b"))
			using (StartServer("opc.tcp://localhost:48402", Sdk.ApplicationType.ClientAndServer, "opc.tcp://localhost:48402/c"))
			using (StartServer("opc.tcp://localhost:48403", Sdk.ApplicationType.Client, "opc.tcp://localhost:48403/client"))
			using (var discovery = StartServer("http://localhost:48400", Sdk.ApplicationType.DiscoveryServer))
			{
				// GetEndpoints returns the server's endpoints in the order they were declared.
				Assert.Equal(new[] { "opc.tcp://localhost:48401/a", "opc.tcp://localhost:48401/b" },
					Application.GetEndpoints("opc.tcp://localhost:48401").Select(e => e.EndpointUrl));

				// The expected result shows that discovery keeps only the Server and
				// ClientAndServer entries it can reach, asks each for its endpoints and
				// concatenates them. The Client entry and the entry without a URL add nothing.
				discovery.RegisteredServers.Add(Registered(Sdk.ApplicationType.Server, "opc.tcp://localhost:48401"));
				discovery.RegisteredServers.Add(Registered(Sdk.ApplicationType.Client, "opc.tcp://localhost:48403"));
				discovery.RegisteredServers.Add(Registered(Sdk.ApplicationType.Server));
				// Not running: logged and skipped.
				discovery.RegisteredServers.Add(Registered(Sdk.ApplicationType.Server, "opc.tcp://localhost:48409"));
				discovery.RegisteredServers.Add(Registered(Sdk.ApplicationType.ClientAndServer, "opc.tcp://localhost:48402"));

				Assert.Equal(new[] { "opc.tcp://localhost:48401/a", "opc.tcp://localhost:48401/b", "opc.tcp://localhost:48402/c" },
					Application.DiscoverServers("http://localhost:48400").Select(e => e.EndpointUrl));
			}

			// Every server has been disposed by now, so the later calls fail, and the GetEndpoints
			// failure carries the service exception as its inner exception. Null and empty URLs
			// are refused as argument errors.
			Assert.Throws<ArgumentNullException>(() => Application.GetEndpoints(null));
			Assert.Throws<ArgumentNullException>(() => Application.DiscoverServers(""));
			var error = Assert.Throws<BaseException>(() => Application.GetEndpoints("opc.tcp://localhost:48401"));
			Assert.IsType<Sdk.ServiceResultException>(error.InnerException);
			Assert.Throws<BaseException>(() => Application.DiscoverServers("http://localhost:48400"));

			// The default discovery URL is the host on port 4840, with the scheme chosen by the
			// transport.
			Assert.Equal("opc.tcp://plc7:4840", Application.GetDefaultDiscoveryUrl("plc7", TransportProtocols.OpcTcp));
			Assert.Equal("https://plc7:4840", Application.GetDefaultDiscoveryUrl("plc7", TransportProtocols.Https));
		}

		/// <summary>
		/// Formats a mask by its enum name. The test only checks that the provider set in
		/// configuration reaches each event unchanged.
		/// </summary>
		class Masks : IMaskFormatProvider
		{
			public string GetTraceMaskString(TraceMasks traceMask) => traceMask.ToString();
		}

		[Fact]
		public void TraceEventsPassBySeverityAndMask()
		{
			var received = new ConcurrentQueue<TraceEventArgs>();
			// Other code may log while the handler is attached, so only entries with ObjectId Test
			// are kept.
			EventHandler<TraceEventArgs> handler = (s, e) => { if (e.ObjectId == "Test") received.Enqueue(e); };
			var masks = new Masks();
			// With level Error and mask ClientAPI|External, an entry passes only if it is at least
			// as severe as Error and in one of those areas. Debug and warning fail on level and
			// the other area fails on mask, which leaves fatal and error.
			Application.Configuration.Trace.Tracelevel = TraceLevels.Error;
			Application.Configuration.Trace.TraceMask = (uint)(TraceMasks.ClientAPI | TraceMasks.External);
			Application.Configuration.Trace.MaskProviderWrapper = new MaskProviderWrapper(masks);
			Application.TraceEvent += handler;
			try
			{
				Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "Test", "debug", null);
				Application.Log(TraceLevels.Warning, TraceMasks.External, "Test", "warning", null);
				Application.Log(TraceLevels.Fatal, TraceMasks.UnhandledException, "Test", "other area", null);
				Application.Log(TraceLevels.Fatal, TraceMasks.ClientAPI, "Test", "fatal", null);
				var exception = new InvalidOperationException();
				Application.Log(TraceLevels.Error, TraceMasks.External, "Test", "error", exception);

				// Handlers run asynchronously.
				for (int i = 0; i < 100 && received.Count < 2; i++) Thread.Sleep(50);
				// The extra wait gives any wrongly passed entry time to arrive, so the check that
				// exactly two came through means something.
				Thread.Sleep(200);

				// Handlers run asynchronously, so arrival order varies and the messages are sorted
				// before comparing.
				Assert.Equal(new[] { "error", "fatal" }, received.Select(e => e.Message).OrderBy(m => m));
				TraceEventArgs error = received.Single(e => e.Message == "error");
				Assert.Equal(TraceLevels.Error, error.TraceLevel);
				Assert.Equal(TraceMasks.External, error.TraceMask);
				Assert.Same(exception, error.Exception);
				Assert.Same(masks, error.MaskFormatProvider);
			}
			finally
			{
				Application.TraceEvent -= handler;
			}
		}

		[Fact]
		public void CertificateValidationChoiceIsStored()
		{
			var certificate = new X509Certificate2(Convert.FromBase64String(CertificateDer));
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string file = certificate.Thumbprint + ".der";
			var option = CertificateValidationOption.Reject;
			X509Certificate2 seen = null;
			EventHandler<CertificateValidationEventArgs> handler = (s, e) => { seen = e.Certificate; e.ValidationOption = option; };
			// Calls the global HTTPS callback set up by UseUaValidationForHttps, passing a chain
			// error so that the certificate is not accepted outright and the validation event must
			// decide.
			Func<bool> validate = () => ServicePointManager.ServerCertificateValidationCallback(this, certificate, null, SslPolicyErrors.RemoteCertificateChainErrors);

			Application.UseUaValidationForHttps();
			Application.CertificateValidation += handler;
			try
			{
				// Each choice gets fresh store paths, so files left by an earlier choice cannot
				// affect it. AcceptOnce accepts without writing, Reject refuses and writes the
				// certificate to the rejected store, and AcceptAlways accepts and writes it to the
				// trusted store as thumbprint.der.
				foreach (var choice in new[] { CertificateValidationOption.AcceptOnce, CertificateValidationOption.Reject, CertificateValidationOption.AcceptAlways })
				{
					string trusted = Path.Combine(root, choice + "trusted"), rejected = Path.Combine(root, choice + "rejected");
					Application.Configuration.Security.TrustedStorePath = trusted;
					Application.Configuration.Security.RejectedStorePath = rejected;
					option = choice;
					seen = null;

					Assert.Equal(choice != CertificateValidationOption.Reject, validate());
					Assert.Equal(certificate.Thumbprint, seen.Thumbprint);
					Assert.Equal(choice == CertificateValidationOption.AcceptAlways, File.Exists(Path.Combine(trusted, file)));
					Assert.Equal(choice == CertificateValidationOption.Reject, File.Exists(Path.Combine(rejected, file)));
				}

				// Trusted now: accepted without asking.
				seen = null;
				// The trusted store still points at the AcceptAlways directory, so the certificate
				// is found there and accepted without raising the event, even though the handler
				// would now reject.
				option = CertificateValidationOption.Reject;
				Assert.True(validate());
				Assert.Null(seen);
			}
			finally
			{
				Application.CertificateValidation -= handler;
				// Clearing the global callback returns HTTPS validation in this process to the
				// platform default for later tests.
				ServicePointManager.ServerCertificateValidationCallback = null;
				if (Directory.Exists(root)) Directory.Delete(root, true);
			}
		}

		[Fact]
		public void ValidationCreatesTheMissingInstanceCertificateOnce()
		{
			string own = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			var messages = new System.Collections.Generic.List<string>();
			EventHandler<CreateApplicationInstanceCertificateEventArgs> handler = (s, e) => messages.Add(e.Message);
			Application.Configuration.Security.OwnStorePath = own;
			Application.Configuration.ApplicationInstanceCertificateCreated += handler;
			try
			{
				// With an empty own store, Validate creates a self-signed certificate with a
				// private key and raises the event once, with a message naming the store path. The
				// file is loaded with an empty password.
				Application.Configuration.Validate();
				var certificate = new X509Certificate2(Directory.GetFiles(own).Single(), "");
				Assert.True(certificate.HasPrivateKey);
				Assert.Equal(certificate.Subject, certificate.Issuer);
				Assert.Contains(own, Assert.Single(messages));

				// A second Validate finds the existing certificate and neither raises the event
				// nor writes another file.
				Application.Configuration.Validate();
				Assert.Single(messages);
				Assert.Single(Directory.GetFiles(own));
			}
			finally
			{
				Application.Configuration.ApplicationInstanceCertificateCreated -= handler;
				if (Directory.Exists(own)) Directory.Delete(own, true);
			}
		}

		[Fact]
		public void ActivateLicenseIsRefused()
		{
			// Activation with this key is expected to return false rather than throw.
			Assert.False(Application.ActivateLicense(LicenseFeature.Client, "ABCD-EFGH-IJKL"));
		}
	}
}
