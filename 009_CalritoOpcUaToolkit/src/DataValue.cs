using System;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// A value with its status code and timestamps
	/// </summary>
	public class DataValue
	{
		public DataValue() : this((object)null)
		{
		}

		public DataValue(object value)
		{
			Wrapped = new Calrito.Opc.Ua.Sdk.DataValue(value);
		}

		/// <summary>
		/// A null SDK value gives an empty one, so Wrapped is never null
		/// </summary>
		internal DataValue(Calrito.Opc.Ua.Sdk.DataValue dataValue)
		{
			Wrapped = dataValue ?? new Calrito.Opc.Ua.Sdk.DataValue();
		}

		public object Value
		{
			get { return Wrapped.Value; }
			set { Wrapped.Value = value; }
		}

		public StatusCode StatusCode
		{
			get { return new StatusCode(Wrapped.StatusCode ?? new Calrito.Opc.Ua.Sdk.StatusCode()); }
			set { Wrapped.StatusCode = value == null ? new Calrito.Opc.Ua.Sdk.StatusCode() : value.Wrapped; }
		}

		public DateTime SourceTimestamp
		{
			get { return Wrapped.SourceTimestamp; }
			set { Wrapped.SourceTimestamp = value; }
		}

		public DateTime ServerTimestamp
		{
			get { return Wrapped.ServerTimestamp; }
			set { Wrapped.ServerTimestamp = value; }
		}

		internal Calrito.Opc.Ua.Sdk.DataValue Wrapped { get; private set; }
	}
}
