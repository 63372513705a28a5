// Stand-in for the OPC UA SDK's status codes of the session services (no package registry serves that SDK).
namespace Calrito.Opc.Ua.Sdk
{
	public static partial class StatusCodes
	{
		public const uint BadServerHalted = 0x800E0000;
		public const uint BadCertificateHostNameInvalid = 0x80160000;
		public const uint BadIdentityTokenRejected = 0x80210000;
		public const uint BadSecurityPolicyRejected = 0x80550000;
		public const uint BadDeadbandFilterInvalid = 0x808E0000;
		public const uint BadInvalidArgument = 0x80AB0000;
		public const uint BadTooManyArguments = 0x80E50000;
	}
}
