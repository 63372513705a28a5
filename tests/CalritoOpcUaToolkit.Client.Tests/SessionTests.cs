/*
 * Tests the single-server Session class against servers from Servers.Start, or servers built
 * directly with chosen endpoints and one user account. It covers connect, read, write, browse,
 * method calls, settings allowed only while disconnected, endpoint and identity refusal,
 * certificate validation, and reconnecting after a server stops. NewSession makes an unsecured
 * binary session with anonymous identity and the "en" locale. Several tests change the static
 * Application configuration or subscribe to its static events, and remove those handlers in
 * finally. The assembly attribute that disables test parallelization keeps tests from seeing each
 * other's settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calrito.Opc.Ua.Toolkit;
using Calrito.Opc.Ua.Toolkit.Client;
using Calrito.Opc.Ua.Toolkit.Client.Nodes;
using Xunit;
using ClientException = Calrito.Opc.Ua.Toolkit.Client.BaseException;
using Sdk = Calrito.Opc.Ua.Sdk;

namespace CalritoOpcUaToolkit.Client.Tests
{
	public class SessionTests
	{
		static Session NewSession(string url)
		{
			return new Session(url, MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), new[] { "en" }, true);
		}

		[Fact]
		public void SessionConnectsReadsWritesBrowsesCallsAndDisconnects()
		{
			using (var server = Servers.Start(1.5))
			using (var session = NewSession(server.Url))
			{
				// The session is listed in CurrentSessions as soon as it is built, before Connect.
				Assert.Contains(session, Application.CurrentSessions);
				session.Connect(false, false);
				Assert.Equal(State.Connected, session.CurrentState);
				// The name comes from the application description Servers.Start gives each server.
				Assert.Equal("Line server", session.ApplicationName);

				Assert.Equal(1.5, session.Read(new ReadValueId(Servers.Speed, AttributeId.Value)).Value);
				Assert.True(session.Write(new WriteValue { NodeId = Servers.Speed, Value = new DataValue(2.5) }).IsGood());
				Assert.Equal(2.5, server.ReadValue(Servers.SdkSpeed));

				// Children come back in the order Servers.Start added them: the variable first,
				// then the method.
				Assert.Equal(new[] { "Speed", "Add" }, session.Browse(Servers.Line, null).Select(r => r.BrowseName.Name));

				IList<object> outputs;
				// Add returns the sum of its two Int32 inputs: 2 + 3 = 5.
				Assert.True(session.Call(Servers.Line, Servers.Add, new object[] { 2, 3 }, out outputs).IsGood());
				Assert.Equal(new object[] { 5 }, outputs);
				List<Argument> inputArguments, outputArguments;
				session.GetMethodArguments(Servers.Add, out inputArguments, out outputArguments);
				Assert.Equal(new[] { "a", "b" }, inputArguments.Select(a => a.Name));
				Assert.Equal("sum", outputArguments.Single().Name);

				session.Disconnect(true);
				Assert.Equal(State.Disconnected, session.CurrentState);
				// After Disconnect a read throws instead of returning a bad status.
				Assert.Throws<ClientException>(() => session.Read(new ReadValueId(Servers.Speed, AttributeId.Value)));
			}
		}

		[Fact]
		public void BadUrlLeavesTheSessionDisconnectedAndLogsTheError()
		{
			var logged = new BlockingCollection<TraceEventArgs>();
			// No server listens at the URL used below; the handler keeps only entries from the
			// internal connect.
			EventHandler<TraceEventArgs> handler = (s, e) => { if (e.ObjectId == "Session.InternalConnect") logged.Add(e); };
			// Error level with the ClientAPI mask lets the failed connect reach TraceEvent.
			Application.Configuration.Trace.Tracelevel = TraceLevels.Error;
			Application.Configuration.Trace.TraceMask = (uint)TraceMasks.ClientAPI;
			Application.TraceEvent += handler;
			try
			{
				using (var session = NewSession("opc.tcp://localhost:48500/nobody"))
				{
					Assert.Throws<ClientException>(() => session.Connect(false, true));
					Assert.Equal(State.Disconnected, session.CurrentState);
					Assert.Equal(TraceLevels.Error, logged.Next().TraceLevel);
				}
			}
			finally
			{
				Application.TraceEvent -= handler;
			}
		}

		[Fact]
		public void SettingsChangeOnlyWhileDisconnected()
		{
			using (var server = Servers.Start(0))
			using (var session = NewSession(server.Url))
			using (var redundant = new RedundantSession(new List<string> { server.Url }, MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), null))
			{
				// RedundantSession is used as a Session here and must follow the same rules.
				foreach (Session s in new[] { session, redundant })
				{
					s.SessionName = "Line";
					s.Timeout = 5000;
					s.Connect(false, false);
					// While connected, both setters throw BadInvalidState; the server grants the
					// 5000 timeout unchanged.
					Assert.Equal(Sdk.StatusCodes.BadInvalidState, Assert.Throws<ClientException>(() => s.SessionName = "Other").StatusCode);
					Assert.Equal(Sdk.StatusCodes.BadInvalidState, Assert.Throws<ClientException>(() => s.Timeout = 1000).StatusCode);
					Assert.Equal(5000u, s.RevisedTimeout);
					s.Disconnect(true);
					// After Disconnect the name can be set again.
					s.SessionName = "Other";
					Assert.Equal("Other", s.SessionName);
				}
			}
		}

		[Fact]
		public void BrowseGoesOnAtContinuationPointsUnlessCancelled()
		{
			using (var server = Servers.Start(0))
			using (var session = NewSession(server.Url))
			{
				// A third child means a browse with at most 2 references per reply needs one
				// continuation point: Speed and Add first, then Torque.
				server.AddVariable(Servers.SdkLine, new Sdk.NodeId("Torque", 1), "Torque", Sdk.DataTypeIds.Double, 0.0, false);
				session.Connect(false, false);
				var options = new BrowseOptions { MaxReferencesReturned = 2 };
				int reached = 0;
				bool cancel = false;
				session.ContinuationPointReached += (s, e) => { reached++; e.Cancel = cancel; };

				Assert.Equal(new[] { "Speed", "Add", "Torque" }, session.Browse(Servers.Line, options, null).Select(r => r.BrowseName.Name));
				Assert.Equal(1, reached);

				// Cancelling at the continuation point keeps only the first page; reached is 2
				// across both browses.
				cancel = true;
				Assert.Equal(new[] { "Speed", "Add" }, session.Browse(Servers.Line, options, null).Select(r => r.BrowseName.Name));
				Assert.Equal(2, reached);
			}
		}

		[Fact]
		public void CallReportsBadStatusesAndCallAsyncCompletesWithTheCookie()
		{
			using (var server = Servers.Start(0))
			using (var session = NewSession(server.Url))
			{
				session.Connect(false, false);
				IList<object> outputs;
				// One argument gives BadArgumentsMissing; calling Add on the server object, which
				// does not own it, gives BadMethodInvalid.
				Assert.Equal(Sdk.StatusCodes.BadArgumentsMissing, session.Call(Servers.Line, Servers.Add, new object[] { 1 }, out outputs).Code);
				Assert.Equal(Sdk.StatusCodes.BadMethodInvalid, session.Call(Servers.ServerObject, Servers.Add, new object[] { 1, 2 }, out outputs).Code);

				var completed = new BlockingCollection<MethodExecutionArgs>();
				session.CallCompleted += (s, e) => completed.Add(e);
				// The result arrives through CallCompleted with the given cookie: 4 + 5 = 9.
				session.CallAsync(Servers.Line, Servers.Add, new object[] { 4, 5 }, "cookie");
				MethodExecutionArgs args = completed.Next();
				Assert.Equal("cookie", args.Cookie);
				Assert.True(args.Result.IsGood());
				Assert.Equal(new object[] { 9 }, args.OutputParameters);
			}
		}

		[Fact]
		public void ConnectNeedsAnOfferedEndpointAndAnAcceptedIdentity()
		{
			const string url = "opc.tcp://localhost:48500/accounts";
			// The only endpoint offers user-name tokens, and the server knows one account.
			var endpoint = new Sdk.EndpointDescription { UserIdentityTokens = new List<Sdk.UserTokenType> { Sdk.UserTokenType.UserName } };
			using (new Sdk.StandInServer(url, null, new[] { endpoint }, new Dictionary<string, string> { { "operator", "secret" } }))
			{
				// Returns the status code of the ServiceResultException wrapped in the client
				// exception.
				Func<MessageSecurityMode, string, MessageEncoding, UserIdentity, uint> refusal = (mode, policy, encoding, identity) =>
				{
					using (var session = new Session(url, mode, policy, encoding, identity, null, false))
					{
						return ((Sdk.ServiceResultException)Assert.Throws<ClientException>(() => session.Connect(false, false)).InnerException).StatusCode;
					}
				};
				// An unoffered mode and policy are refused as a policy rejection even when the
				// password is also wrong, and so is Xml encoding with correct credentials.
				Assert.Equal(Sdk.StatusCodes.BadSecurityPolicyRejected, refusal(MessageSecurityMode.SignAndEncrypt, "urn:made-up", MessageEncoding.Binary, new UserNameUserIdentity("operator", "wrong")));
				Assert.Equal(Sdk.StatusCodes.BadSecurityPolicyRejected, refusal(MessageSecurityMode.None, null, MessageEncoding.Xml, new UserNameUserIdentity("operator", "secret")));
				// An anonymous identity is not offered, and a wrong password is refused, both as
				// BadIdentityTokenRejected.
				Assert.Equal(Sdk.StatusCodes.BadIdentityTokenRejected, refusal(MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity()));
				Assert.Equal(Sdk.StatusCodes.BadIdentityTokenRejected, refusal(MessageSecurityMode.None, null, MessageEncoding.Binary, new UserNameUserIdentity("operator", "wrong")));

				using (var session = new Session(url, MessageSecurityMode.None, null, MessageEncoding.Binary, new UserNameUserIdentity("operator", "secret"), null, false))
				{
					session.Connect(false, false);
					Assert.Equal(State.Connected, session.CurrentState);
				}
			}
		}

		[Fact]
		public void SecuredConnectValidatesTheServerCertificate()
		{
			const string basic256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";
			string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			// Fresh trusted and rejected stores under a temp root, deleted in finally.
			Application.Configuration.Security.TrustedStorePath = Path.Combine(root, "trusted");
			Application.Configuration.Security.RejectedStorePath = Path.Combine(root, "rejected");
			var option = CertificateValidationOption.Reject;
			var seen = new List<string>();
			// Records each thumbprint and applies whatever option holds at that moment, so
			// changing option below affects the next connect.
			EventHandler<CertificateValidationEventArgs> handler = (s, e) => { seen.Add(e.Certificate.Thumbprint); e.ValidationOption = option; };
			Func<string, bool, uint> connect = (url, checkDomain) =>
			{
				using (var session = new Session(url, MessageSecurityMode.Sign, basic256, MessageEncoding.Binary, null, null, false) { CheckDomain = checkDomain })
				{
					try { session.Connect(false, false); return Sdk.StatusCodes.Good; }
					catch (ClientException e) { return ((Sdk.ServiceResultException)e.InnerException).StatusCode; }
				}
			};
			var endpoint = new Sdk.EndpointDescription { SecurityMode = Sdk.MessageSecurityMode.Sign, SecurityPolicyUri = basic256 };
			Application.CertificateValidation += handler;
			try
			{
				// The same endpoint at two host names, used for the host-name check.
				using (var server = new Sdk.StandInServer("opc.tcp://localhost:48500/secured", null, new[] { endpoint }))
				using (var other = new Sdk.StandInServer("opc.tcp://127.0.0.1:48500/secured", null, new[] { endpoint }))
				{
					string file = server.Certificate.Thumbprint + ".der";
					// Reject gives BadCertificateUntrusted and leaves the certificate in the
					// rejected store as thumbprint plus ".der".
					Assert.Equal(Sdk.StatusCodes.BadCertificateUntrusted, connect(server.Url, true));
					Assert.True(File.Exists(Path.Combine(root, "rejected", file)));
					// AcceptOnce connects without storing the certificate; AcceptAlways also
					// writes it to the trusted store.
					option = CertificateValidationOption.AcceptOnce;
					Assert.Equal(Sdk.StatusCodes.Good, connect(server.Url, true));
					Assert.False(File.Exists(Path.Combine(root, "trusted", file)));
					option = CertificateValidationOption.AcceptAlways;
					Assert.Equal(Sdk.StatusCodes.Good, connect(server.Url, true));
					Assert.True(File.Exists(Path.Combine(root, "trusted", file)));
					Assert.Equal(new[] { server.Certificate.Thumbprint, server.Certificate.Thumbprint, server.Certificate.Thumbprint }, seen);

					// Trusted now: no event, even with Reject chosen.
					option = CertificateValidationOption.Reject;
					Assert.Equal(Sdk.StatusCodes.Good, connect(server.Url, true));
					Assert.Equal(3, seen.Count);

					// The certificate names this machine, not 127.0.0.1: refused while CheckDomain is on.
					option = CertificateValidationOption.AcceptOnce;
					Assert.Equal(Sdk.StatusCodes.BadCertificateHostNameInvalid, connect(other.Url, true));
					// With CheckDomain off, the host-name mismatch is not checked.
					Assert.Equal(Sdk.StatusCodes.Good, connect(other.Url, false));
				}
			}
			finally
			{
				Application.CertificateValidation -= handler;
				if (Directory.Exists(root)) Directory.Delete(root, true);
			}
		}

		[Fact]
		public void ReadNodeOfAnObjectTypeGivesAnObjectTypeNode()
		{
			using (var server = Servers.Start(0))
			using (var session = NewSession(server.Url))
			{
				session.Connect(false, false);
				// Node 58 is read as a non-abstract ObjectTypeNode named BaseObjectType; the
				// second node read must be abstract.
				var baseObjectType = Assert.IsType<ObjectTypeNode>(session.ReadNode(new NodeId(58u, 0)));
				Assert.Equal("BaseObjectType", baseObjectType.BrowseName.Name);
				Assert.False(baseObjectType.IsAbstract);
				Assert.True(Assert.IsType<ObjectTypeNode>(session.ReadNode(new NodeId(2041u, 0))).IsAbstract);
			}
		}

		[Fact]
		public void AStoppedServerFailsCallsAndDisconnectsTheSession()
		{
			// Not in a using block, since the test stops this server itself.
			var server = Servers.Start(0);
			using (var session = NewSession(server.Url))
			{
				session.KeepAliveInterval = 100;
				session.Connect(false, false);
				var changes = new BlockingCollection<State>();
				// The handler records CurrentState as it is when the event is raised.
				session.StateChanged += (s, e) => changes.Add(session.CurrentState);

				server.Stop();
				// A read right after the stop throws; the state then changes to Disconnected.
				Assert.Throws<ClientException>(() => session.Read(new ReadValueId(Servers.Speed, AttributeId.Value)));
				Assert.Equal(State.Disconnected, changes.Next());

				// The reconnect handler opens the session again once a server answers at the URL.
				using (Servers.Restart(server))
				{
					Assert.Equal(State.Connected, changes.Next());
					// Reading 0.0 shows that the restarted server is the one answering.
					Assert.Equal(0.0, session.Read(new ReadValueId(Servers.Speed, AttributeId.Value)).Value);
				}
			}
		}
	}
}
