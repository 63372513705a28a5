/*
 * Plain data records: one module's settings with chatter values, owning a list of tags that each
 * pair a name with an address.
 */
using System.Collections.Generic;

namespace MDL1000
{
	class mdl1000struct
	{
		public bool Enabled;
		public string BaseAddress;
		public string IOAddress;
		public int Type;
		public int Scan;
		public int Channels;
		public bool ChatterEnable;
		public int ChatterBaseTime;
		public int ChatterFreezeTime;
		public int ChatterNum;

		/// <summary>
		/// Created empty with each instance, so tags can be added without a null check.
		/// </summary>
		public List<mdl1000TagsStruct> m_Tags = new List<mdl1000TagsStruct>();
		public mdl1000struct()
		{
		}
	}

	class mdl1000TagsStruct
	{
		public string TagName;
		public string TagAddress;
		public mdl1000TagsStruct()
		{
		}
	}
}
