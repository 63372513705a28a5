namespace sollaVel
{
	// The numbers are those of the OPC DA specification.
	public enum OPCNAMESPACETYPE
	{
		OPC_NS_HIERARCHIAL = 1,
		OPC_NS_FLAT = 2
	}

	public enum OPCBROWSETYPE
	{
		OPC_BRANCH = 1,
		OPC_LEAF = 2,
		OPC_FLAT = 3
	}

	public enum OPCDATASOURCE
	{
		OPC_DS_CACHE = 1,
		OPC_DS_DEVICE = 2
	}
}
