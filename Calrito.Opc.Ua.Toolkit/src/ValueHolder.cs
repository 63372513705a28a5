namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Holds a value as the user sees it; Wrapped gives its SDK form
	/// </summary>
	internal class ValueHolder
	{
		public ValueHolder(object value)
		{
			Value = value;
		}

		public object Value { get; set; }

		/// <summary>
		/// Toolkit wrappers (and arrays of them) become their SDK values
		/// </summary>
		public object Wrapped
		{
			get { return Argument.GetUnderlyingValue(Value); }
		}
	}
}
