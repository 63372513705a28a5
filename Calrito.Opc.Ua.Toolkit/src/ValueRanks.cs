namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Whether a value is a scalar or an array; a positive value is the number of dimensions
	/// </summary>
	public enum ValueRanks
	{
		ScalarOrOneDimension = -3,
		Any = -2,
		Scalar = -1,
		OneOrMoreDimensions = 0,
		OneDimension = 1,
		TwoDimensions = 2,
	}
}
