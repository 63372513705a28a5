namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// An endpoint returned by discovery
	/// </summary>
	public class EndpointDescription
	{
		internal EndpointDescription(Calrito.Opc.Ua.Sdk.EndpointDescription endpointDescription)
		{
			Wrapped = endpointDescription;
		}

		/// <summary>
		/// The URL of the endpoint
		/// </summary>
		public string EndpointUrl
		{
			get { return Wrapped.EndpointUrl; }
		}

		internal Calrito.Opc.Ua.Sdk.EndpointDescription Wrapped { get; private set; }
	}
}
