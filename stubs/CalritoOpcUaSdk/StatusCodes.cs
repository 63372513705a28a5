// Stand-in for the OPC UA SDK's status codes and service errors (no package registry serves that SDK).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Outcome code of an operation; the two top bits give the severity (00 good, 01 uncertain, 10 bad).
	/// </summary>
	public partial class StatusCode
	{
		private const uint SeverityMask = 0xC0000000;

		public StatusCode() { }

		public StatusCode(uint code)
		{
			Code = code;
		}

		public uint Code { get; set; }

		public static bool IsGood(StatusCode code)
		{
			return code == null || (code.Code & SeverityMask) == 0;
		}

		public static bool IsUncertain(StatusCode code)
		{
			return code != null && (code.Code & SeverityMask) == StatusCodes.Uncertain;
		}

		public static bool IsBad(StatusCode code)
		{
			return code != null && (code.Code & SeverityMask) == StatusCodes.Bad;
		}

		public static implicit operator uint(StatusCode code)
		{
			return code == null ? StatusCodes.Good : code.Code;
		}

		public override string ToString()
		{
			string name = StatusCodes.GetBrowseName(Code);
			return String.IsNullOrEmpty(name) ? String.Format("0x{0:X8}", Code) : String.Format("{0} (0x{1:X8})", name, Code);
		}
	}

	/// <summary>
	/// The known status codes and their names.
	/// </summary>
	public static partial class StatusCodes
	{
		public const uint Good = 0x00000000;
		public const uint Uncertain = 0x40000000;
		public const uint Bad = 0x80000000;
		public const uint BadInternalError = 0x80020000;
		public const uint BadCommunicationError = 0x80050000;
		public const uint BadCertificateTimeInvalid = 0x80140000;
		public const uint BadCertificateUntrusted = 0x801A0000;
		public const uint BadNodeIdInvalid = 0x80330000;
		public const uint BadNodeIdUnknown = 0x80340000;
		public const uint BadAttributeIdInvalid = 0x80350000;
		public const uint BadSessionIdInvalid = 0x80250000;
		public const uint BadSubscriptionIdInvalid = 0x80280000;
		public const uint BadIndexRangeInvalid = 0x80360000;
		public const uint BadNotWritable = 0x803B0000;
		public const uint BadMonitoredItemIdInvalid = 0x80420000;
		public const uint BadContinuationPointInvalid = 0x804A0000;
		public const uint BadTypeMismatch = 0x80740000;
		public const uint BadMethodInvalid = 0x80750000;
		public const uint BadArgumentsMissing = 0x80760000;
		public const uint BadInvalidState = 0x80AF0000;

		private static Dictionary<uint, string> s_names;

		private static Dictionary<uint, string> Names
		{
			get
			{
				if (s_names == null)
				{
					Dictionary<uint, string> names = new Dictionary<uint, string>();
					foreach (FieldInfo info in typeof(StatusCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						if (info.IsLiteral && info.FieldType == typeof(uint))
						{
							names[(uint)info.GetValue(null)] = info.Name;
						}
					}
					s_names = names;
				}
				return s_names;
			}
		}

		/// <summary>
		/// The name of a known code, or an empty string.
		/// </summary>
		public static string GetBrowseName(uint identifier)
		{
			string name;
			return Names.TryGetValue(identifier, out name) ? name : String.Empty;
		}

		public static string[] GetBrowseNames()
		{
			return new List<string>(Names.Values).ToArray();
		}

		/// <summary>
		/// The code of a known name, or 0 (Good) when the name is unknown.
		/// </summary>
		public static uint GetIdentifier(string browseName)
		{
			foreach (KeyValuePair<uint, string> entry in Names)
			{
				if (entry.Value == browseName)
				{
					return entry.Key;
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// A status code with its text, as carried by a failed operation.
	/// </summary>
	public partial class ServiceResult
	{
		public ServiceResult(uint code, string text)
		{
			StatusCode = new StatusCode(code);
			LocalizedText = new LocalizedText(text);
		}

		public StatusCode StatusCode { get; private set; }

		public LocalizedText LocalizedText { get; private set; }
	}

	/// <summary>
	/// Thrown when an operation fails with a status code.
	/// </summary>
	public partial class ServiceResultException : Exception
	{
		public ServiceResultException(uint statusCode, string message) : base(message)
		{
			StatusCode = statusCode;
		}

		public ServiceResultException(uint statusCode) : this(statusCode, StatusCodes.GetBrowseName(statusCode)) { }

		public uint StatusCode { get; private set; }
	}
}

namespace Calrito.Opc.Ua
{
	/// <summary>
	/// Status code numbers used by the toolkit; the same numbers as Sdk.StatusCodes.
	/// </summary>
	public static partial class StatusCodes
	{
		public const uint Good = Sdk.StatusCodes.Good;
		public const uint Bad = Sdk.StatusCodes.Bad;
		public const uint BadInvalidState = Sdk.StatusCodes.BadInvalidState;
		public const uint BadCertificateUntrusted = Sdk.StatusCodes.BadCertificateUntrusted;
	}

	/// <summary>
	/// A status code value.
	/// </summary>
	public partial struct StatusCode
	{
		private readonly uint m_code;

		public StatusCode(uint code)
		{
			m_code = code;
		}

		public uint Code { get { return m_code; } }

		public static implicit operator StatusCode(uint code)
		{
			return new StatusCode(code);
		}

		public override string ToString()
		{
			return new Sdk.StatusCode(m_code).ToString();
		}
	}
}

namespace Calrito.Opc.Ua.Enums
{
	/// <summary>
	/// Numeric attribute ids.
	/// </summary>
	public enum AttributeId : uint
	{
		NodeId = 1,
		NodeClass = 2,
		BrowseName = 3,
		DisplayName = 4,
		Description = 5,
		WriteMask = 6,
		UserWriteMask = 7,
		IsAbstract = 8,
		Symmetric = 9,
		InverseName = 10,
		ContainsNoLoops = 11,
		EventNotifier = 12,
		Value = 13,
		DataType = 14,
		ValueRank = 15,
		ArrayDimensions = 16,
		AccessLevel = 17,
		UserAccessLevel = 18,
		MinimumSamplingInterval = 19,
		Historizing = 20,
		Executable = 21,
		UserExecutable = 22,
	}
}
