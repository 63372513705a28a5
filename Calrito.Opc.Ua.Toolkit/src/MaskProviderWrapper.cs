namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Carries an <see cref="IMaskFormatProvider"/> through the SDK trace to the trace events
	/// </summary>
	public class MaskProviderWrapper
	{
		public MaskProviderWrapper(IMaskFormatProvider provider)
		{
			Provider = provider;
		}

		/// <summary>
		/// The wrapped provider
		/// </summary>
		public IMaskFormatProvider Provider { get; private set; }
	}
}
