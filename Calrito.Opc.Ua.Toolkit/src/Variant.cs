namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// A value of any built-in type
	/// </summary>
	public class Variant
	{
		public Variant(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }

		/// <summary>
		/// The SDK variant of the value in its SDK form
		/// </summary>
		internal Calrito.Opc.Ua.Sdk.Variant Wrapped
		{
			get { return new Calrito.Opc.Ua.Sdk.Variant(Argument.GetUnderlyingValue(Value)); }
		}
	}
}
