namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// A value with its status code
	/// </summary>
	public class DataValue
	{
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

		internal Calrito.Opc.Ua.Sdk.DataValue Wrapped { get; private set; }
	}
}
