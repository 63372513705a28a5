// Stand-in for the OPC UA SDK's discovery client and for the OPC UA servers it reaches (no package registry serves that SDK): servers live in this process.
using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Describes an application found by discovery.
	/// </summary>
	public partial class ApplicationDescription
	{
		public ApplicationDescription()
		{
			DiscoveryUrls = new List<string>();
		}

		public string ApplicationUri { get; set; }

		public string ProductUri { get; set; }

		public LocalizedText ApplicationName { get; set; }

		public ApplicationType ApplicationType { get; set; }

		public List<string> DiscoveryUrls { get; private set; }
	}

	public partial class ApplicationDescriptionCollection : List<ApplicationDescription>
	{
	}

	/// <summary>
	/// An endpoint a server offers: security mode and policy, message encoding and the user
	/// identity tokens it accepts. A new one is unsecured, binary and anonymous.
	/// </summary>
	public partial class EndpointDescription
	{
		public EndpointDescription()
		{
			SecurityMode = MessageSecurityMode.None;
			UserIdentityTokens = new List<UserTokenType> { UserTokenType.Anonymous };
		}

		public string EndpointUrl { get; set; }

		public ApplicationDescription Server { get; set; }

		public MessageSecurityMode SecurityMode { get; set; }

		/// <summary>
		/// The security policy URI; null for none.
		/// </summary>
		public string SecurityPolicyUri { get; set; }

		/// <summary>
		/// True for XML messages, false for binary.
		/// </summary>
		public bool XmlEncoding { get; set; }

		public List<UserTokenType> UserIdentityTokens { get; set; }
	}

	public partial class EndpointDescriptionCollection : List<EndpointDescription>
	{
	}

	/// <summary>
	/// An OPC UA server in this process, reachable at its URL while it runs (until Dispose).
	/// </summary>
	public partial class StandInServer : IDisposable
	{
		private static readonly Dictionary<string, StandInServer> s_servers = new Dictionary<string, StandInServer>();

		/// <summary>
		/// Starts a server at the URL with its description and endpoints (null: one unsecured,
		/// binary, anonymous endpoint at the URL) and the user accounts (name, password) it
		/// accepts. A discovery server also lists the servers in <see cref="RegisteredServers"/>.
		/// </summary>
		public StandInServer(string url, ApplicationDescription description, IEnumerable<EndpointDescription> endpoints,
			IDictionary<string, string> users = null)
		{
			Url = url;
			Description = description ?? new ApplicationDescription();
			Endpoints = new EndpointDescriptionCollection();
			Endpoints.AddRange(endpoints ?? new[] { new EndpointDescription { EndpointUrl = url } });
			m_users = users ?? new Dictionary<string, string>();
			RegisteredServers = new ApplicationDescriptionCollection();

			string key = Key(new Uri(url));
			lock (s_servers)
			{
				if (s_servers.ContainsKey(key))
				{
					throw new InvalidOperationException("A server already runs at " + url);
				}
				s_servers.Add(key, this);
			}
			IsRunning = true;
		}

		public string Url { get; private set; }

		public ApplicationDescription Description { get; private set; }

		public EndpointDescriptionCollection Endpoints { get; private set; }

		public ApplicationDescriptionCollection RegisteredServers { get; private set; }

		/// <summary>
		/// The server running at the URL (a trailing "/discovery" is ignored), or null.
		/// </summary>
		public static StandInServer Find(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return null;
			}
			StandInServer server;
			lock (s_servers)
			{
				return s_servers.TryGetValue(Key(uri), out server) ? server : null;
			}
		}

		private static string Key(Uri uri)
		{
			string key = uri.GetLeftPart(UriPartial.Path).TrimEnd('/');
			if (key.EndsWith("/discovery", StringComparison.OrdinalIgnoreCase))
			{
				key = key.Substring(0, key.Length - "/discovery".Length);
			}
			return key.ToLowerInvariant();
		}

		/// <summary>
		/// False once the server is stopped.
		/// </summary>
		public bool IsRunning { get; private set; }

		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Stops the server: its URL no longer answers.
		/// </summary>
		public void Stop()
		{
			IsRunning = false;
			lock (s_servers)
			{
				string key = Key(new Uri(Url));
				StandInServer server;
				if (s_servers.TryGetValue(key, out server) && server == this)
				{
					s_servers.Remove(key);
				}
			}
			OnStopped();
		}

		partial void OnStopped();
	}

	/// <summary>
	/// Calls the discovery services of the server at a URL; an unreachable URL fails on the first call.
	/// </summary>
	public partial class DiscoveryClient : IDisposable
	{
		private readonly Uri m_uri;

		private DiscoveryClient(Uri uri)
		{
			m_uri = uri;
			OperationTimeout = 120000;
		}

		public static DiscoveryClient Create(Uri uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}
			return new DiscoveryClient(uri);
		}

		public int OperationTimeout { get; set; }

		private StandInServer Connect()
		{
			StandInServer server = StandInServer.Find(m_uri.ToString());
			if (server == null)
			{
				throw new ServiceResultException(StatusCodes.BadCommunicationError, "Could not connect to " + m_uri);
			}
			return server;
		}

		/// <summary>
		/// The server's own description followed by the servers registered with it.
		/// </summary>
		public ApplicationDescriptionCollection FindServers(IList<string> serverUris)
		{
			StandInServer server = Connect();
			ApplicationDescriptionCollection result = new ApplicationDescriptionCollection();
			result.Add(server.Description);
			result.AddRange(server.RegisteredServers);
			if (serverUris != null && serverUris.Count > 0)
			{
				result.RemoveAll(application => !serverUris.Contains(application.ApplicationUri));
			}
			return result;
		}

		public EndpointDescriptionCollection GetEndpoints(IList<string> profileUris)
		{
			StandInServer server = Connect();
			EndpointDescriptionCollection result = new EndpointDescriptionCollection();
			foreach (EndpointDescription endpoint in server.Endpoints)
			{
				if (endpoint.Server == null)
				{
					endpoint.Server = server.Description;
				}
				result.Add(endpoint);
			}
			return result;
		}

		public void Dispose()
		{
		}
	}
}
