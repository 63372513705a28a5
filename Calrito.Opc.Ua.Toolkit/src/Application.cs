using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Calrito.Opc.Ua.Sdk.Configuration;
using Clients = Calrito.Opc.Ua.Toolkit.Client;
using Calrito.Opc.Ua.Sdk;
using Calrito.Opc.Ua.Sdk.Client;


namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Provides the means to configure an OPC UA application
	/// </summary>
	public static class Application
	{
		#region Private members
		/// <summary>
		/// Format of the default discovery URL
		/// </summary>
		private const string DefaultDiscoveryUrl = "{0}://{1}:4840";

		/// <summary>
		/// The OPC TCP protocol scheme
		/// </summary>
		private const string OpcTcpProtocol = "opc.tcp";

		/// <summary>
		/// The HTTP protocol scheme
		/// </summary>
		private const string HttpProtocol = "http";

		/// <summary>
		/// The HTTPS protocol scheme
		/// </summary>
		private const string HttpSecureProtocol = "https";

		/// <summary>
		/// The current configuration
		/// </summary>
		private static ApplicationConfiguration m_Configuration;

		/// <summary>
		/// List of sessions that are currently created
		/// </summary>
		private static List<Calrito.Opc.Ua.Toolkit.Client.Session> m_sessions;

		/// <summary>
		/// ReadOnlyObjectCollection for the <see cref="CurrentSessions"/> property.
		/// </summary>
		private static ReadOnlyCollection<Calrito.Opc.Ua.Toolkit.Client.Session> m_readOnlySessions;

		private static ApplicationInstance m_applicationInstance;
		#endregion		

		#region Constructors, destructor, initialization
		/// <summary>
		/// The configuration must exist before the ApplicationInstance is created, because the
		/// instance is handed the configuration's internal object. The sessions list and its
		/// read-only wrapper share one list, so RegisterSession changes are visible through
		/// CurrentSessions.
		/// </summary>
		static Application()
		{
			m_Configuration = new ApplicationConfiguration();
			
			m_sessions = new List<Calrito.Opc.Ua.Toolkit.Client.Session>();
			m_readOnlySessions = new ReadOnlyCollection<Calrito.Opc.Ua.Toolkit.Client.Session>(m_sessions);

			m_applicationInstance = new ApplicationInstance();
			m_applicationInstance.ApplicationType = (Calrito.Opc.Ua.Sdk.ApplicationType)ApplicationType.Client;
			m_applicationInstance.ApplicationConfiguration = m_Configuration.InternalApplicationConfiguration;
			
			// Monitor the default instance of SDK Trace
			// The default instance is the instance a Client application trace messages go to
			Calrito.Opc.Ua.Sdk.Trace.Instance.TraceEventHandler += HandleTraceEvent;
		}
		#endregion

		#region Private utility methods
		/// <summary>
		/// Trace event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void HandleTraceEvent(object sender, Calrito.Opc.Ua.Sdk.TraceEventArgs e)
		{
			// Exceptions are caught and logged so that a failing filter never propagates back into
			// the SDK trace source.
			try
			{
				// checks if the event should be handled according to the current logging level and log mask
				if (TraceEvent != null &&
					Configuration != null &&
					Configuration.Trace != null &&
					(TraceLevels)e.TraceLevel >= Configuration.Trace.Tracelevel &&
					(e.TraceMask & Configuration.Trace.TraceMask) > 0)
				{
					TraceEventArgs args = new TraceEventArgs(e);

					foreach (Delegate callback in TraceEvent.GetInvocationList())
					{
						EventHandler<TraceEventArgs> eventCallback = (EventHandler<TraceEventArgs>)callback;
						// Handlers run asynchronously and each is invoked on its own. A slow or
						// throwing subscriber therefore does not block the tracing thread or stop
						// the others. Exceptions thrown inside the handlers are not observed here.
						eventCallback.BeginInvoke(sender, args, null, null);
					}
				}
			}
			catch (Exception exception)
			{
				Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.HandleTraceEvent", exception.Message, exception); 
			}
		}

		/// <summary>
		/// Called when a certificate is validated is has completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void CertificateValidator_CertificateValidation(Calrito.Opc.Ua.Sdk.CertificateValidator sender, Calrito.Opc.Ua.Sdk.CertificateValidationEventArgs e)
		{
			// check if an event handler has been registered.
			if (CertificateValidation != null)
			{
				// log any warnings.
				if (e.Error != null)
				{
					// Untrusted certificates are the normal case this event exists to decide on,
					// so only other errors are logged.
					if (e.Error.StatusCode != StatusCodes.BadCertificateUntrusted)
					{
						string message = (e.Error.LocalizedText != null)?e.Error.LocalizedText.Text:String.Empty;
						Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.CertificateValidator_CertificateValidation", e.Error.StatusCode + " " + message, null);
					}
				}

				// proceed with event callback raising
				CertificateValidationEventArgs args = new CertificateValidationEventArgs(e);
				// The handler's choice is read back from args.ValidationOption after the
				// synchronous call. An option other than the three handled cases leaves e.Accept
				// unchanged.
				CertificateValidation(new CertificateValidator(sender), args);

				// check for reject or acceptance.
				switch (args.ValidationOption)
				{
					case CertificateValidationOption.AcceptAlways:
						// accept the certificate.
						Configuration.Security.AddCertificateToTrustStore(e.Certificate);
						e.Accept = true;
						break;
					case CertificateValidationOption.AcceptOnce:
						// accept the certificate.
						e.Accept = true;
						break;
					case CertificateValidationOption.Reject:
						// reject the certificate.
						Configuration.Security.AddCertificateToRejectedStore(e.Certificate);
						e.Accept = false;
						break;
				}
			}
		}

		/// <summary>
		/// Discovery for server applications
		/// </summary>
		private static IList<EndpointDescription> Discover(string discoveryUrl, string serverUrl)
		{
			// Exactly one of discoveryUrl and serverUrl must be non-empty. Both empty or both set
			// is rejected.
			if(String.IsNullOrEmpty(discoveryUrl) && String.IsNullOrEmpty(serverUrl) ||
               !String.IsNullOrEmpty(discoveryUrl) && !String.IsNullOrEmpty(serverUrl))
			{
				throw new ArgumentException("The specified arguments are invalid");
			}

			List<EndpointDescription> endpoints = new List<EndpointDescription>();
			List<Calrito.Opc.Ua.Sdk.ApplicationDescription> servers = new List<Calrito.Opc.Ua.Sdk.ApplicationDescription>();

			if(!String.IsNullOrEmpty(discoveryUrl))
			{
				Uri uri = new Uri(discoveryUrl);
				string message;

				using (DiscoveryClient client = DiscoveryClient.Create(uri))
				{
					message = String.Format("Finding available servers on {0}", uri);
					Log(TraceLevels.Debug, TraceMasks.ClientAPI, "Application.Discover", message, null);
					client.OperationTimeout = Configuration.Client.DiscoveryOperationTimeout;

					try
					{
						ApplicationDescriptionCollection applications = client.FindServers(null);

						foreach(Calrito.Opc.Ua.Sdk.ApplicationDescription application in applications)
						{
							if(ValidateServer(application))
							{
								servers.Add(application);
							}
						}

						message = String.Format("FindServers() returned {0} server(s) from {1}", servers.Count, uri);
						Log(TraceLevels.Information, TraceMasks.ClientAPI, "Application.Discover", message, null);
					}
					catch(ServiceResultException exception)
					{
						Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.Discover", exception.Message, exception);	
						throw new BaseException(String.Format("Discover error: {0}", exception.Message), exception);
					}
					catch(Exception exception)
					{
						Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.Discover", exception.Message, exception);	
						throw new BaseException("Discover error", exception);
					}
				}
			}
			else
			{
				// only perform direct discovery

				Calrito.Opc.Ua.Sdk.ApplicationDescription server = new Calrito.Opc.Ua.Sdk.ApplicationDescription();
				server.DiscoveryUrls.Add(serverUrl);
				servers.Add(server);
			}

			foreach(Calrito.Opc.Ua.Sdk.ApplicationDescription server in servers)
			{
				// Only the first discovery URL of each server is tried. ValidateServer guarantees
				// at least one for servers found through FindServers.
				string discoverUrl = server.DiscoveryUrls[0];

				if(!discoverUrl.StartsWith(OpcTcpProtocol) &&
				   !discoverUrl.EndsWith("/discovery"))
				{
					discoverUrl += "/discovery";
				}
				
				try
				{
					Uri uri = new Uri(discoverUrl);

					using (DiscoveryClient client = DiscoveryClient.Create(uri))
					{
						string message;

						message = String.Format("Finding available endpoints on {0}", discoverUrl);
						Log(TraceLevels.Debug, TraceMasks.ClientAPI, "Application.Discover", message, null);
						client.OperationTimeout = Configuration.Client.DiscoveryOperationTimeout;
						Calrito.Opc.Ua.Sdk.EndpointDescriptionCollection serverEndpoints = client.GetEndpoints(null);

						message = String.Format("GetEndpoints() returned {0} endpoint(s) from {1}", serverEndpoints.Count, discoverUrl);
						Log(TraceLevels.Information, TraceMasks.ClientAPI, "Application.Discover", message, null);

						foreach(Calrito.Opc.Ua.Sdk.EndpointDescription serverEndpoint in serverEndpoints)
						{
							EndpointDescription endpointDescription = new EndpointDescription(serverEndpoint);
							endpoints.Add(endpointDescription);

							// The host comparison is informational only. A malformed EndpointUrl
							// is ignored, and the endpoint has already been added.
							try
							{
								if (!String.IsNullOrEmpty(endpointDescription.EndpointUrl))
								{
									Uri activationUri = new Uri(endpointDescription.EndpointUrl);
									// The host comparison ignores case. A mismatch is only logged
									// as a warning, and the endpoint is kept.
									if (String.Compare(activationUri.Host, uri.Host, true) != 0)
									{
										message = String.Format(
											"Returned EndpointUrl is of a different hostname \"{0}\" then the one requested \"{1}\"",
											activationUri.Host, uri.Host);
										Log(TraceLevels.Warning, TraceMasks.ClientAPI, "Application.Discover", message, null);
									}
								}
							}
							catch { }
						}
					}
				}
				catch(ServiceResultException exception)
				{
					Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.Discover", exception.Message, exception);

					// During multi-server discovery, one unreachable server is logged and skipped.
					// In direct mode the only server failed, so the error is rethrown.
					if(String.IsNullOrEmpty(discoveryUrl))
					{
						throw new BaseException(String.Format("Discover error: {0}", exception.Message), exception);
					}
				}
				catch(Exception exception)
				{
					Log(TraceLevels.Error, TraceMasks.ClientAPI, "Application.Discover", exception.Message, exception);

					if(String.IsNullOrEmpty(discoveryUrl))
					{
						throw new BaseException("Discover error", exception);
					}
				}
			}

			return endpoints;
		}

		/// <summary>
		/// Returns false only for non-server types or when there are no discovery URLs. A missing
		/// ProductUri or ApplicationName is only logged as a warning.
		/// </summary>
		private static bool ValidateServer(Calrito.Opc.Ua.Sdk.ApplicationDescription application)
		{
			if((ApplicationType)application.ApplicationType != ApplicationType.Server &&
			   (ApplicationType)application.ApplicationType != ApplicationType.ClientAndServer)
			{
				Log(
					TraceLevels.Information,
					TraceMasks.ClientAPI,
					"Application.ValidateServer",
					string.Format("FindServers returned a description with ApplicationType = '{0}'", application.ApplicationType.ToString()),
					null);
				return false;
			}

			if(application.DiscoveryUrls == null ||
			   application.DiscoveryUrls.Count == 0)
			{
				Log(
					TraceLevels.Error,
					TraceMasks.ClientAPI,
					"Application.ValidateServer",
					"FindServers returned a description with DiscoveryUrls empty.",
					null);
				return false;
			}

			if(String.IsNullOrEmpty(application.ProductUri))
			{
				Log(
					TraceLevels.Warning,
					TraceMasks.ClientAPI,
					"Application.ValidateServer",
					"FindServers returned a description with ProductUri null or empty.",
					null);
			}

			if(application.ApplicationName == null ||
			   String.IsNullOrEmpty(application.ApplicationName.Text))
			{
				Log(
					TraceLevels.Warning,
					TraceMasks.ClientAPI,
					"Application.ValidateServer",
					"FindServers returned a description with ApplicationName null or empty.",
					null);
			}

			return true;
		}

		#endregion

		#region Public members

		/// <summary>
		/// The current <see cref="ApplicationConfiguration"/> for the application instance
		/// </summary>
		public static ApplicationConfiguration Configuration
		{
			get { return m_Configuration; }
		}

		/// <summary>
		/// The current sessions for the application.
		/// </summary>
		public static ReadOnlyCollection<Calrito.Opc.Ua.Toolkit.Client.Session> CurrentSessions
		{
			get { return m_readOnlySessions; }
		}

		internal static ApplicationInstance ApplicationInstance
		{
			get { return m_applicationInstance; }
		}
		#endregion

		#region Public events
		/// <summary>
		/// Raised when a certificate needs to be validated.
		/// </summary>
		public static event EventHandler<CertificateValidationEventArgs> CertificateValidation;

		/// <summary>
		/// Raised when a message is traced by the Toolkit for the current application.
		/// </summary>
		public static event EventHandler<TraceEventArgs> TraceEvent;
		#endregion

		#region Public discovery methods

		/// <summary>
		/// Gets the endpoints exposed by the server at the specified URL
		/// </summary>
		public static IList<EndpointDescription> GetEndpoints(String serverUrl)
		{
			if(String.IsNullOrEmpty(serverUrl))
			{
				throw new ArgumentNullException("serverUrl");
			}

			return Discover(null, serverUrl);
		}

		/// <summary>
		/// Gets the endpoints of the servers known to the discovery server at the specified URL
		/// </summary>
		public static IList<EndpointDescription> DiscoverServers(String discoverUrl)
		{
			if(String.IsNullOrEmpty(discoverUrl))
			{
				throw new ArgumentNullException("discoverUrl");
			}

			return Discover(discoverUrl, null);
		}

		/// <summary>
		/// Creates a discovery URL for the specified host
		/// </summary>
		/// <param name="hostName">
		/// The name of the host
		/// </param>
		/// <param name="transportProtocol"></param>
		/// <returns>
		/// Returns the discovery URL
		/// </returns>
		public static string GetDefaultDiscoveryUrl(string hostName, TransportProtocols transportProtocol)
		{
			string protocol = string.Empty;

			switch (transportProtocol)
			{
				case TransportProtocols.OpcTcp:		protocol = OpcTcpProtocol; break;
				case TransportProtocols.Http:		protocol = HttpProtocol; break;
				case TransportProtocols.Https:		protocol = HttpSecureProtocol; break;
				// Unrecognised protocol values fall back to opc.tcp.
				default:							protocol = OpcTcpProtocol; break;
			}

			return string.Format(DefaultDiscoveryUrl, protocol, hostName);
		}
		#endregion

		#region Public licensing members

		/// <summary>
		/// Activates a license for the specified feature
		/// </summary>
		public static bool ActivateLicense(LicenseFeature licenseFeature, string licenseKey)
		{
			return ApplicationInstance.ActivateLicense((Calrito.Opc.Ua.Sdk.LicenseFeature)licenseFeature, licenseKey);
		}
		#endregion

		#region Public logging members

		/// <summary>
		/// Logs a message to the trace
		/// </summary>
		public static void Log(TraceLevels traceLevel, TraceMasks traceMask, string objectId, string message, Exception exception)
		{
			Calrito.Opc.Ua.Sdk.Trace.Instance.Log((Calrito.Opc.Ua.Sdk.TraceLevel)traceLevel, (uint)traceMask, objectId, message, exception, m_Configuration.Trace.MaskProviderWrapper);
		}
		#endregion

		#region Public miscellaneous members
		/// <summary>
		/// Uses the OPC UA certificate validation for HTTPS connections
		/// </summary>
		public static void UseUaValidationForHttps()
		{
			ApplicationInstance.SetUaValidationForHttps(ApplicationInstance.ApplicationConfiguration.CertificateValidator);
		}
		#endregion

		#region Internal utility functions

		/// <summary>
		/// Registers a session with the application.
		/// </summary>
		/// <param name="session"></param>
		internal static void RegisterSession(Calrito.Opc.Ua.Toolkit.Client.Session session)
		{
			// The sessions list is locked because sessions may register and unregister from
			// different threads. Readers of CurrentSessions are not covered by this lock.
			lock (m_sessions)
			{
				m_sessions.Add(session);
			}
		}

		/// <summary>
		/// Removes a session from the application.
		/// </summary>
		/// <param name="session"></param>
		internal static void UnregisterSession(Calrito.Opc.Ua.Toolkit.Client.Session session)
		{
			lock (m_sessions)
			{
				m_sessions.Remove(session);
			}
		}

		/// <summary>
		/// Called when the application configuration was validated successfully.
		/// </summary>
		internal static void OnConfigurationValidated()
		{
			// The handler is removed before it is added, so repeated validation never subscribes
			// it twice.
			ApplicationInstance.ApplicationConfiguration.CertificateValidator.CertificateValidation -= CertificateValidator_CertificateValidation;
			ApplicationInstance.ApplicationConfiguration.CertificateValidator.CertificateValidation += CertificateValidator_CertificateValidation;
		}
		#endregion
	}
}
