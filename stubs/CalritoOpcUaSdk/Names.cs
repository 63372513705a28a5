// Stand-in for the OPC UA SDK's qualified names and localized texts (no package registry serves that SDK).
using System;
using System.Globalization;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// A name qualified by a namespace index; the text form is "n:Name", or "Name" in namespace 0.
	/// </summary>
	public partial class QualifiedName : IEquatable<QualifiedName>
	{
		private readonly string m_name;
		private readonly ushort m_namespaceIndex;

		public QualifiedName(string name) : this(name, 0) { }

		public QualifiedName(string name, ushort namespaceIndex)
		{
			m_name = name;
			m_namespaceIndex = namespaceIndex;
		}

		public string Name { get { return m_name; } }

		public ushort NamespaceIndex { get { return m_namespaceIndex; } }

		/// <summary>
		/// Reads the text form "n:Name"; text without a numeric prefix is a name in namespace 0.
		/// </summary>
		public static QualifiedName ToQualifiedName(string text)
		{
			if (text != null)
			{
				int colon = text.IndexOf(':');
				ushort namespaceIndex;
				if (colon > 0 && UInt16.TryParse(text.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out namespaceIndex))
				{
					return new QualifiedName(text.Substring(colon + 1), namespaceIndex);
				}
			}
			return new QualifiedName(text, 0);
		}

		public override string ToString()
		{
			return m_namespaceIndex == 0 ? (m_name ?? String.Empty) : m_namespaceIndex + ":" + m_name;
		}

		public bool Equals(QualifiedName other)
		{
			return !ReferenceEquals(other, null) && m_namespaceIndex == other.m_namespaceIndex && m_name == other.m_name;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as QualifiedName);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}

	/// <summary>
	/// A text with its locale and an optional translation key.
	/// </summary>
	public partial class LocalizedText : ICloneable, IEquatable<LocalizedText>
	{
		public LocalizedText(string text) : this(null, null, text) { }

		public LocalizedText(string locale, string text) : this(null, locale, text) { }

		public LocalizedText(string key, string locale, string text)
		{
			Key = key;
			Locale = locale;
			Text = text;
		}

		public string Key { get; private set; }

		public string Locale { get; private set; }

		public string Text { get; private set; }

		public object Clone()
		{
			return new LocalizedText(Key, Locale, Text);
		}

		public bool Equals(LocalizedText other)
		{
			return !ReferenceEquals(other, null) && Locale == other.Locale && Text == other.Text;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as LocalizedText);
		}

		public override int GetHashCode()
		{
			return ((Locale ?? String.Empty) + "|" + (Text ?? String.Empty)).GetHashCode();
		}

		public override string ToString()
		{
			return Text ?? String.Empty;
		}
	}
}
