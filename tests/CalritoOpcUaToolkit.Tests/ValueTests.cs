/*
 * Checks the toolkit's value wrappers on their own. It covers parsing, formatting and equality of
 * node ids, expanded node ids and names; status code severity and names; default values by data
 * type and value rank; and the helper types callers build directly. Most checks need no server.
 * The default-value test starts a test server only for types defined in a server namespace, and it
 * connects the session after the server has those types.
 */
using System;
using System.Linq;
using System.Xml;
using Calrito.Opc.Ua.Toolkit;
using Xunit;
using Sdk = Calrito.Opc.Ua.Sdk;

namespace CalritoOpcUaToolkit.Tests
{
	public class ValueTests
	{
		[Fact]
		public void NodeIdsAndNamesParseFormatAndCompare()
		{
			// The text ns=2;s=Motor splits into namespace index 2, id type String and identifier
			// Motor. Equality compares index and identifier, so the same name in namespace 3
			// differs.
			var motor = new NodeId("ns=2;s=Motor");
			Assert.Equal((ushort)2, motor.NamespaceIndex);
			Assert.Equal(IdType.String, motor.IdType);
			Assert.Equal("Motor", motor.Identifier);
			Assert.Equal(new NodeId("Motor", 2), motor);
			Assert.NotEqual(new NodeId("Motor", 3), motor);
			Assert.Equal("i=2258", NodeId.Parse("i=2258").ToString());
			Assert.Equal(new NodeId(2258u, 0), NodeId.Parse("i=2258"));
			Assert.Equal(IdType.Guid, new NodeId("g=" + Guid.Empty).IdType);
			Assert.True(new NodeId("").IsNullNodeId);
			// NamespaceIndex is writable and Text follows the change.
			motor.NamespaceIndex = 4;
			Assert.Equal("ns=4;s=Motor", motor.Text);

			// An nsu= prefix carries a namespace URI instead of an index, which makes the id
			// absolute. svr= and ns= parts are kept in the text form as given.
			var expanded = new ExpandedNodeId("nsu=urn:x;i=5");
			Assert.Equal("urn:x", expanded.NamespaceUri);
			Assert.Equal(5u, expanded.Identifier);
			Assert.True(expanded.IsAbsolute);
			Assert.Equal("nsu=urn:x;i=5", expanded.ToString());
			Assert.Equal(new ExpandedNodeId("nsu=urn:x;i=5"), expanded);
			Assert.Equal("svr=1;ns=3;s=A", new ExpandedNodeId("svr=1;ns=3;s=A").Text);
			// Conversion looks the index up in the given namespace table, so index 1 maps to
			// urn:plant.
			Assert.Equal("nsu=urn:plant;s=Motor", NodeId.ToExpandedNodeId(new NodeId("Motor", 1), new[] { "http://opcfoundation.org/UA/", "urn:plant" }).ToString());
			// A uint converts to a numeric id in namespace 0.
			Assert.Equal("i=85", ((ExpandedNodeId)85u).ToString());
			Assert.Equal(new NodeId(7u, 2), new NodeId(new ExpandedNodeId("ns=2;i=7")));

			// The cases are a non-numeric namespace, a non-numeric numeric id, no id kind, an
			// unknown kind, and a namespace with no id. NodeId lets the SDK's
			// ServiceResultException through, while ExpandedNodeId throws the toolkit's
			// BaseException.
			foreach (string bad in new[] { "ns=x;i=1", "i=abc", "Motor", "q=1", "ns=1" })
			{
				Assert.IsType<Sdk.ServiceResultException>(Record.Exception(() => new NodeId(bad)));
				Assert.IsType<BaseException>(Record.Exception(() => new ExpandedNodeId(bad)));
			}

			// A name in namespace 2 prints as 2:Name. Without a namespace only the name prints,
			// and the two are unequal.
			var name = new QualifiedName("Name", 2);
			Assert.Equal("2:Name", name.ToString());
			Assert.Equal(new QualifiedName("Name", 2), name);
			Assert.NotEqual(new QualifiedName("Name"), name);
			Assert.Equal("Name", new QualifiedName("Name").ToString());

			var text = new LocalizedText("en", "Motor");
			// Clone gives an independent copy: changing its text leaves the original alone, and
			// the locale is copied.
			var copy = (LocalizedText)text.Clone();
			Assert.Equal(text, copy);
			copy.Text = "Pump";
			Assert.Equal("Motor", text.ToString());
			Assert.Equal("en", copy.Locale);
			Assert.NotEqual(text, copy);
		}

		[Fact]
		public void StatusCodeSeverityAndNames()
		{
			// A default status code is 0, which is Good. Severity comes from the top bits of the
			// code, so 0x80AF0000 is Bad and 0x408F0000 is Uncertain.
			var good = new StatusCode();
			Assert.True(good.IsGood());
			Assert.Equal("Good", good.Name);
			var bad = new StatusCode(0x80AF0000);
			Assert.True(StatusCode.IsBad(bad));
			Assert.False(bad.IsGood());
			Assert.Equal("BadInvalidState", bad.Name);
			var uncertain = new StatusCode(0x408F0000);
			Assert.True(uncertain.IsUncertain());
			Assert.False(StatusCode.IsBad(uncertain));
			// A Bad code without a known name formats as its hex value.
			Assert.Equal("0x80010000", new StatusCode(0x80010000).Name);
			Assert.Equal(0x80330000u, StatusCode.GetIdentifier("BadNodeIdInvalid"));
			Assert.Contains("BadCertificateUntrusted", StatusCode.GetBrowseNames());
			// Code is writable, and changing it changes the severity.
			good.Code = 0x80000000;
			Assert.True(StatusCode.IsBad(good));
			Assert.Throws<ArgumentNullException>(() => StatusCode.IsGood(null));
		}

		[Fact]
		public void DefaultValuesForDataTypes()
		{
			// The session points at the port the later test server uses and is not connected yet.
			var session = new Calrito.Opc.Ua.Toolkit.Client.Session("opc.tcp://localhost:48410", MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), null, false);
			// Standard types need no server.
			Assert.Equal("", Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.String, 0), ValueRanks.Scalar, session));
			Assert.Equal(new byte[0], Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.ByteString, 0), ValueRanks.Scalar, session));
			Assert.Equal(0, Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.Int32, 0), ValueRanks.Scalar, session));
			Assert.Equal(0.0, Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.Duration, 0), ValueRanks.Any, session));
			Assert.Equal(0UL, Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.UInteger, 0), ValueRanks.Scalar, session));
			// On the unconnected session, a one-dimensional Double yields null rather than an
			// array.
			Assert.Null(Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.Double, 0), ValueRanks.OneDimension, session));
			// The session argument is required even for standard types.
			Assert.Throws<ArgumentNullException>(() => Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.Double, 0), ValueRanks.Scalar, null));

			var speed = new Sdk.NodeId(3001u, 1);
			var mode = new Sdk.NodeId(3002u, 1);
			using (var server = new Sdk.StandInServer("opc.tcp://localhost:48410", new Sdk.ApplicationDescription { ApplicationType = Sdk.ApplicationType.Server }, null))
			{
				// Type 3001 is declared under Duration and 3002 under Enumeration, so their
				// defaults come from those parents: 0.0 and an EnumValue. Type 3009 is never
				// added, so it yields null.
				server.AddDataType(speed, new Sdk.NodeId(DataTypes.Duration));
				server.AddDataType(mode, new Sdk.NodeId(DataTypes.Enumeration));
				session.Connect(false, true);
				try
				{
					// Server types resolve through the server's type tree.
					Assert.Equal(0d, Argument.GetDefaultValueForDatatype(new NodeId(3001u, 1), ValueRanks.Scalar, session));
					Assert.IsType<EnumValue>(Argument.GetDefaultValueForDatatype(new NodeId(3002u, 1), ValueRanks.Scalar, session));
					Assert.Null(Argument.GetDefaultValueForDatatype(new NodeId(3009u, 1), ValueRanks.Scalar, session));
					// With the session connected, array ranks give empty arrays of the element
					// type: two dimensions for TwoDimensions, one for OneOrMoreDimensions.
					Assert.Equal(new double[0, 0], Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.Double, 0), ValueRanks.TwoDimensions, session));
					Assert.Equal(new string[0], Argument.GetDefaultValueForDatatype(new NodeId(DataTypes.String, 0), ValueRanks.OneOrMoreDimensions, session));
					Assert.Null(Argument.GetDefaultValueForDatatype(new NodeId(3009u, 1), ValueRanks.OneDimension, session));
				}
				finally
				{
					// Disconnecting inside the using block closes the session before the server is
					// disposed.
					session.Disconnect(true);
				}
			}
		}

		enum Fan { Off = 0, Low = 1, High = 2 }

		[Fact]
		public void WrappersAsTheCallersUseThem()
		{
			// A value rank of -1 is read as Scalar, and DataTypes.Double in namespace 0 equals the
			// id i=11.
			var argument = new Argument("Speed", new NodeId(DataTypes.Double, 0), -1, "Set point");
			Assert.Equal(new NodeId(11u, 0), argument.DataType);
			Assert.Equal(ValueRanks.Scalar, argument.ValueRank);
			var id = new NodeId("Motor", 2);

			var factory = new EncodeableFactory();
			// GetSystemType maps namespace 0 ids through the factory. The same numeric id 852 in
			// namespace 2 has no mapping and gives null.
			Assert.Equal(typeof(double), Argument.GetSystemType(new NodeId(DataTypes.Double, 0), factory));
			Assert.Equal(typeof(Sdk.ServerState), Argument.GetSystemType(new NodeId("i=852"), factory));
			Assert.Null(Argument.GetSystemType(new NodeId("ns=2;i=852"), factory));
			// Parse turns text into the requested type, including SDK node ids and XML elements.
			Assert.Equal(12, Argument.Parse("12", typeof(int)));
			Assert.Equal(new Sdk.NodeId(5u, 1), Argument.Parse("ns=1;i=5", typeof(Sdk.NodeId)));
			Assert.Equal("a", ((XmlElement)Argument.Parse("<a/>", typeof(XmlElement))).Name);

			// EnumValue takes its names and values from the enum type. A string cast gives the
			// name, an int cast gives the value, and a null EnumValue casts to 0.
			var fan = new EnumValue(typeof(Fan));
			Assert.Equal("Fan", fan.TypeName);
			Assert.Equal(new[] { "Off", "Low", "High" }, fan.ValueStrings);
			fan.Value = 2;
			Assert.Equal("High", (string)fan);
			Assert.Equal("2 (High)", fan.ToString());
			// Clone is independent: setting the copy to 1 leaves the original at 2.
			var fanCopy = fan.Clone();
			fanCopy.Value = 1;
			Assert.Equal(2, (int)fan);
			Assert.Equal("Low", fanCopy.ValueString);
			Assert.Equal(0, (int)(EnumValue)null);

			// An array type is unwrapped to its element type with IsArray set. An XML type name
			// resolves to the matching system type, with the array flag passed in explicitly.
			var field = new StructuredField("Speeds", typeof(double[]));
			Assert.Equal(typeof(double), field.Type);
			Assert.True(field.IsArray);
			Assert.False(new StructuredField("Speed", typeof(double)).IsArray);
			var named = new StructuredField("Count", new XmlQualifiedName("Int32"), true);
			Assert.Equal(typeof(int), named.Type);
			Assert.True(named.IsArray);

			var filter = new DataChangeFilter(DataChangeTrigger.StatusValueTimestamp, DeadbandType.Percent, 2.5);
			Assert.Equal(DataChangeTrigger.StatusValueTimestamp, filter.Trigger);
			Assert.Equal(DeadbandType.Percent, filter.DeadbandType);
			// A default DataChangeFilter triggers on StatusValue.
			Assert.Equal(DataChangeTrigger.StatusValue, new DataChangeFilter().Trigger);

			var events = new EventFilter();
			events.AddSelectClause(new NodeId(2041u, 0), new QualifiedName("Message"));
			Assert.Equal("Message", events.SelectClauses.Single().PropertyName.Name);

			var reference = new ReferenceDescription { NodeClass = NodeClass.Variable, BrowseName = new QualifiedName("Speed", 2) };
			Assert.Equal(NodeClass.Variable, reference.NodeClass);
			Assert.Equal("2:Speed", reference.BrowseName.ToString());

			var read = new ReadValueId(id, AttributeId.DisplayName, "1:2");
			Assert.Equal(AttributeId.DisplayName, read.AttributeId);

			// Format and Parse round-trip a user name and a password containing <, & and >. Text
			// that is not base64 is refused with BaseException.
			var user = (UserNameUserIdentity)UserIdentity.Parse(new UserNameUserIdentity("operator", "pw<&>").Format());
			Assert.Equal("operator", user.UserName);
			Assert.Equal("pw<&>", user.Password);
			Assert.IsType<AnonymousUserIdentity>(UserIdentity.Parse(new AnonymousUserIdentity().Format()));
			Assert.Throws<BaseException>(() => UserIdentity.Parse("not base64"));
		}
	}
}
