/*
 * Wraps the native OPC client library for managed callers. Most wrappers turn native success or
 * failure into 0 or 1, while handle-returning calls pass raw handles through. The expected order
 * is: initialise COM with velvatixClientCoInit, connect to get a connection handle, add groups and
 * items under it, then read, write or browse with those handles, and finally disconnect and
 * dispose. When notifications are enabled at connect time, the native library calls
 * LocalWriteCallBack, which raises velvatixEventWriteTag. The per-connection pinned delegates in
 * callbackHandles are the state shared between connect and disconnect.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace sollaVel
{
	public	class velvatixOPCClCls :IDisposable
        {
        /// <summary>
        /// Maps each connection handle to the GCHandle that keeps its notification delegate alive;
        /// entries are added in velvatixConnectOPC and removed in velvatixDisConnectOPC.
        /// </summary>
        private Dictionary<UInt32, GCHandle> callbackHandles = new Dictionary<UInt32, GCHandle>();
        /// <summary>
        /// Signature the native library uses for change notifications; LocalWriteCallBack matches
        /// it so it can be wrapped in this delegate.
        /// </summary>
        public delegate void NOTIFYPROCAPIDelegate(UInt32 hGroup, UInt32 hItem, ref Object pVar, System.Runtime.InteropServices.ComTypes.FILETIME timestamp, UInt16 quality);

        /// <summary>
        /// Native entry points. Their names and marshalling must match the library exports, and
        /// string parameters marked LPStr are passed as single-byte ANSI text.
        /// </summary>
        [DllImport("PBSOPCclient.dll", EntryPoint = "WTclientCoInit", SetLastError = true)]
		public static extern Boolean WTClientCoInit();
		[DllImport("PBSOPCclient.dll", EntryPoint = "WTclientCoUninit", SetLastError = true)]
		public static extern Int32 WTClientCoUninit();
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Int32 NumberOfOPCServers(Int32 UseOPCENUM, [MarshalAs(UnmanagedType.LPStr)] String MachineName);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean GetOPCServerName(Int32 Index, System.Text.StringBuilder pBuf, Int32 BufSize);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 ConnectOPC(String MachineName, [MarshalAs(UnmanagedType.LPStr)] String ServerName, Int32 EnableDLLBuffering);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Int32 DisconnectOPC(UInt32 hConnect);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Int32 NumberOfOPCItems(UInt32 hConnect);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean GetOPCItemName(UInt32 hConnect, UInt32 index, System.Text.StringBuilder pBuf, UInt32 BufSize);

		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 AddOPCGroup(UInt32 hConnect, [MarshalAs(UnmanagedType.LPStr)] String Name, ref UInt32 pRate, ref float pDeadBand);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 RemoveOPCGroup(UInt32 hConnect, UInt32 hGroup);

		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 AddOPCItem(UInt32 hConnect, UInt32 hGroup, [MarshalAs(UnmanagedType.LPStr)] String Name);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 RemoveOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Int32 ReadOPCItemFromDevice(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref System.Runtime.InteropServices.ComTypes.FILETIME pTimeStamp, ref  UInt32 pQuality);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Int32 ReadItemFromCache(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref System.Runtime.InteropServices.ComTypes.FILETIME pTimeStamp, ref UInt32 pQuality);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean ReadOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref System.Runtime.InteropServices.ComTypes.FILETIME pTimeStamp, ref UInt32 pQuality);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean GetOPCItemType(UInt32 hConnect, UInt32 hGroup, [MarshalAs(UnmanagedType.LPStr)] String Name, ref UInt32 pType, ref UInt32 pAccessRights);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 WriteOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, UInt32 DoAsync);

		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean Disable30MinTimer(String AuthCode);

		[DllImport("PBSOPCclient.dll")]
		public static extern Boolean EnableOPCNotification(UInt32 hConnect, NOTIFYPROCAPIDelegate lpCallback);

		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean RefreshOPCGroup(UInt32 hConnect, UInt32 hGroup, Int32 Source);

		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean GetNameSpace(UInt32 hConnect, ref Int16 pNameSpace);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean BrowseTo(UInt32 hConnect, [MarshalAs(UnmanagedType.LPStr)] String NodeName);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern UInt32 BrowseItems(UInt32 hConnect, Int16 Filter);
		[DllImport("PBSOPCclient.dll", SetLastError = true)]
		public static extern Boolean QualifyItemName(UInt32 hConnect, System.Text.StringBuilder ItemName, ref Byte pQualifiedName, UInt32 BufSize);

		/// <summary>
		/// Raised from LocalWriteCallBack for every notification the native library delivers on a
		/// connection opened with callbacks enabled.
		/// </summary>
		public event velvatixEventHandler velvatixEventWriteTag;

		/// <summary>
		/// Packs the notification values into velvatixEventArgs and raises velvatixEventWriteTag.
		/// Any exception, including one thrown by a handler or by raising the event with no
		/// subscribers, is caught and discarded, so nothing propagates back into the native caller.
		/// </summary>
		public void LocalWriteCallBack(UInt32 hGroup, UInt32 hItem, ref Object pVar, System.Runtime.InteropServices.ComTypes.FILETIME timestamp, UInt16 quality)
		{
			try
			{
				velvatixEventArgs velvatixEA = new velvatixEventArgs(hGroup, hItem, ref pVar, timestamp, quality);
				velvatixEventWriteTag(velvatixEA);
			}
			  
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Calls the native routine only when pcode equals the fixed string compared here, passing
		/// a second fixed string; any other input returns false without a native call.
		/// </summary>
		public Boolean velvatixDisable30MinTimer(String pcode)
		{
			if (pcode == "YOUR_UNLOCK_CODE")
				{ return Disable30MinTimer("YOUR_AUTH_CODE");}
			
			return false;
		}

		/// <summary>
		/// Converts the native Boolean into the 0-for-success, 1-for-failure convention used by the
		/// other wrappers.
		/// </summary>
		public Int32 velvatixClientCoInit ()
		{
			Int32 RetVal = 0;
			if (WTClientCoInit() ==false)
				{RetVal = 1;}

			return RetVal; 
		}
		/// <summary>
		/// A negative native result counts as failure and maps to 1; zero and positive results map
		/// to 0.
		/// </summary>
		public Int32 velvatixClientCoUninit()
		{
			Int32 RetVal = 0;
			if (WTClientCoUninit() < 0)
				{RetVal = 1;}
			return RetVal;
		}

		public Int32 velvatixNumberOfOPCServers(Int32 UseOPCENUM, String MachineName)
		{
			return NumberOfOPCServers(UseOPCENUM, MachineName);
		}

		/// <summary>
		/// Uses a 256-character buffer and passes that same size to the native call. On failure
		/// pBuf is set to an empty string, so the out parameter is always assigned.
		/// </summary>
		public Int32 velvatixGetOPCServerName(Int32 Index, out String pBuf)
		{
			Int32 RetVal = 0;
			System.Text.StringBuilder sbString = new System.Text.StringBuilder(256);
			if (GetOPCServerName(Index, sbString, 256) == false)
			{
				RetVal = 1;
				pBuf = "";
			}
			else
            {pBuf = sbString.ToString();}
			return RetVal;
		}
		/// <summary>
		/// Returns the native connection handle, with zero meaning no usable connection.
		/// </summary>
		public UInt32 velvatixConnectOPC(String MachineName, String ServerName, Int32 EnableDLLBuffering, Boolean pCallBackEnable)
		{
			UInt32 pConnectHandle = ConnectOPC(MachineName, ServerName, EnableDLLBuffering);
			// Without callbacks the native handle is returned unchanged, including a zero from a
			// failed connect.
			if (pCallBackEnable == true)
			{

				if (pConnectHandle > 0)
				{
						{
						
						NOTIFYPROCAPIDelegate internalcallback = new NOTIFYPROCAPIDelegate(LocalWriteCallBack);
						// The native library keeps a pointer to this delegate, so the handle pins
						// it against collection for as long as notifications may arrive. One
						// handle is held per connection, and it is released in
						// velvatixDisConnectOPC.
						callbackHandles[pConnectHandle] = GCHandle.Alloc(internalcallback);
						Boolean RetVal = EnableOPCNotification(pConnectHandle, internalcallback);
							if (RetVal == false)
							{
								// A zero return means failure to the caller, whether the connect
								// itself failed or notifications could not be enabled; the
								// connection the caller cannot see is closed again.
								velvatixDisConnectOPC(pConnectHandle);
								pConnectHandle = 0;
							}
					}
				}
				else
				{ pConnectHandle = 0; }
			}
			return pConnectHandle;
		}
		/// <summary>
		/// The TryGetValue check means connections opened without callbacks, or already
		/// disconnected, simply have no handle to free. If DisconnectOPC throws, the pinned handle
		/// stays in the map.
		/// </summary>
		public Int32 velvatixDisConnectOPC(UInt32 hConnect)
		{
			Int32 RetVal = 0;
			try
			{
				// A negative native result or an exception produces 1.
				if (DisconnectOPC(hConnect) < 0)
					{RetVal = 1;}
				
				GCHandle h;
				if (callbackHandles.TryGetValue(hConnect, out h)) { h.Free(); callbackHandles.Remove(hConnect); }
				
			}
			catch (Exception)
			{
                RetVal = 1;
            }
			return RetVal;
		}

		public Int32 velvatixNumberOfOPCItems(UInt32 hConnect)
		{
			return NumberOfOPCItems(hConnect);
		}
		/// <summary>
		/// Same pattern as velvatixGetOPCServerName, but with a 128-character buffer.
		/// </summary>
		public Int32 velvatixGetOPCItemName(UInt32 hConnect, UInt32 index, out String pBuf)
		{
			Int32 RetVal = 0;
			System.Text.StringBuilder sbString = new System.Text.StringBuilder(128);
			if (GetOPCItemName(hConnect, index, sbString, 128) == false)
			{
				RetVal = 1;
				pBuf = "";
			}
			else
			{ pBuf = sbString.ToString(); }
			return RetVal;
		}

		/// <summary>
		/// pRate and pDeadBand are passed by reference, so any values the native call writes into
		/// them reach the caller. The returned group handle is passed through unchanged.
		/// </summary>
		public UInt32 velvatixAddOPCGroup(UInt32 hConnect, String Name, ref UInt32 pRate, ref float pDeadBand)
		{
			return AddOPCGroup(hConnect, Name, ref pRate, ref pDeadBand);
		}
		/// <summary>
		/// The UInt32 result is reinterpreted as Int32, so a result with the top bit set becomes
		/// negative and maps to 1.
		/// </summary>
		public Int32 velvatixRemoveOPCGroup(UInt32 hConnect, UInt32 hGroup)
		{
			Int32 RetVal = 0;
			if ((Int32)RemoveOPCGroup(hConnect, hGroup) < 0)
				{RetVal = 1;}
			return RetVal;
		}

		public UInt32 velvatixAddOPCItem(UInt32 hConnect, UInt32 hGroup, String Name)
		{
			return AddOPCItem(hConnect, hGroup, Name);
		}
		public Int32 velvatixRemoveOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem)
		{
			Int32 RetVal = 0;
			if ((Int32)RemoveOPCItem(hConnect, hGroup, hItem) < 0)
				{RetVal = 1;}
			return RetVal;
		}

		/// <summary>
		/// Reads into local temporaries and copies them to the caller's references only on success.
		/// On failure pVar becomes a boxed 0 and the timestamp and quality become 0.
		/// </summary>
		public Int32 velvatixReadOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref Int64 pTimeStamp, ref UInt32 pQuality)
        {
        Int32 RetVal = 0;
        System.Runtime.InteropServices.ComTypes.FILETIME temp_time = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        l2iUnion temp_long;
        temp_long = default(l2iUnion);
        Object tmpObj = new Object();
			// This native call reports failure as false, while the device and cache variants below
			// report it as a negative Int32.
			if (ReadOPCItem(hConnect, hGroup, hItem, ref tmpObj, ref temp_time, ref pQuality) == false)
			{
				RetVal = 1;
				pVar = 0;
				pTimeStamp = 0;
				pQuality = 0;
			}
			else
			{
			// The low and high 32-bit halves of the FILETIME are stored into temp_long and read
			// back as a single Int64 through its l member.
			temp_long.i1 = temp_time.dwLowDateTime;
			temp_long.i2 = temp_time.dwHighDateTime;
			pTimeStamp = temp_long.l;
			pVar = tmpObj;
			}
			// cast Object pVar to your type or do Convert.ToInt32(...) or something else magic to fetch the value.

			return RetVal;
		}

		/// <summary>
		/// Same flow as velvatixReadOPCItem, but a negative native result marks failure.
		/// </summary>
		public Int32 velvatixReadOPCItemFromDevice(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref Int64 pTimeStamp, ref UInt32 pQuality)
        {
        Int32 RetVal = 0;
        System.Runtime.InteropServices.ComTypes.FILETIME temp_time = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        l2iUnion temp_long;
        temp_long = default(l2iUnion);
        Object tmpObj = new Object();
			if (ReadOPCItemFromDevice(hConnect, hGroup, hItem, ref tmpObj, ref temp_time, ref pQuality) < 0)
			{
				RetVal = 1;
				pVar = 0;
				pTimeStamp = 0;
				pQuality = 0;
			}
			else
			{
				temp_long.i1 = temp_time.dwLowDateTime;
				temp_long.i2 = temp_time.dwHighDateTime;
				pTimeStamp = temp_long.l;
				pVar = tmpObj;
			}
			// cast Object pVar to your type or do Convert.ToInt32(...) or something else magic to fetch the value.

			return RetVal;
		}

		/// <summary>
		/// Same flow and failure handling as velvatixReadOPCItemFromDevice, calling the cache read
		/// instead.
		/// </summary>
		public Int32 velvatixReadItemFromCache(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, ref Int64 pTimeStamp, ref UInt32 pQuality)
        {
        Int32 RetVal = 0;
        System.Runtime.InteropServices.ComTypes.FILETIME temp_time = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        l2iUnion temp_long;
        temp_long = default(l2iUnion);
        Object tmpObj = new Object();
			if (ReadItemFromCache(hConnect, hGroup, hItem, ref tmpObj, ref temp_time, ref pQuality) < 0)
			{
				RetVal = 1;
				pVar = 0;
				pTimeStamp = 0;
				pQuality = 0;
			}
			else
			{
				temp_long.i1 = temp_time.dwLowDateTime;
				temp_long.i2 = temp_time.dwHighDateTime;
				pTimeStamp = temp_long.l;
				pVar = tmpObj;
			}
			// cast Object pVar to your type or do Convert.ToInt32(...) or something else magic to fetch the value.

			return RetVal;
		}


		/// <summary>
		/// pType and pAccessRights receive whatever the native call writes, even when it fails and
		/// the result is 1.
		/// </summary>
		public Int32 velvatixGetOPCItemType(UInt32 hConnect, UInt32 hGroup, String Name, ref UInt32 pType, ref UInt32 pAccessRights)
		{
			Int32 RetVal = 0;
			if (GetOPCItemType(hConnect, hGroup, Name, ref pType, ref pAccessRights) == false)
				{RetVal = 1;}
			return RetVal;
		}


		/// <summary>
		/// Returns the native result unchanged rather than mapping it to 0 or 1; DoAsync is
		/// forwarded as given.
		/// </summary>
		public UInt32 velvatixWriteOPCItem(UInt32 hConnect, UInt32 hGroup, UInt32 hItem, ref Object pVar, UInt32 DoAsync)
		{
		return WriteOPCItem(hConnect, hGroup, hItem, ref pVar, DoAsync);
		}
		public Boolean velvatixRefreshOPCGroup(UInt32 hConnect, UInt32 hGroup, Int32 Source)
		{
			return RefreshOPCGroup(hConnect, hGroup, Source);
		}

		/// <summary>
		/// The Int16 from the native call is cast to OPCNAMESPACETYPE even when the call fails, in
		/// which case pNameSpace gets the cast of 0.
		/// </summary>
		public Boolean velvatixGetNameSpace(UInt32 hConnect, ref OPCNAMESPACETYPE pNameSpace)
		{
			Int16 pS = 0;
			Boolean RetVal = GetNameSpace(hConnect, ref pS);
			pNameSpace = (OPCNAMESPACETYPE) pS;
		return RetVal;
		}
		public Boolean velvatixBrowseTo(UInt32 hConnect, String NodeName)
		{
			return BrowseTo(hConnect, NodeName);
		}
		/// <summary>
		/// The enum is narrowed to Int16 to match the native parameter.
		/// </summary>
		public UInt32 velvatixBrowseItems(UInt32 hConnect, OPCBROWSETYPE Filter)
		{
			return BrowseItems(hConnect, (Int16)Filter);
		}
        /// <summary>
        /// ItemName is passed in as the StringBuilder's initial text and read back from it on
        /// success. On failure ItemName is cleared to an empty string.
        /// </summary>
        public Boolean velvatixQualifyItemName(UInt32 hConnect, ref String ItemName, ref Byte pQualifiedName, UInt32 BufSize)
        {
            System.Text.StringBuilder sbString = new System.Text.StringBuilder(ItemName);
            Boolean RetVal = QualifyItemName(hConnect, sbString, ref pQualifiedName, BufSize);
            if (RetVal == true)
            {
                ItemName = sbString.ToString();
                return RetVal;
            }
            ItemName = "";
            return RetVal;
        }
        /// <summary>
        /// Enum overload of velvatixRefreshOPCGroup; it casts the data source to the Int32 the
        /// native call takes.
        /// </summary>
        public Boolean velvatixRefreshOPCGroup(UInt32 hConnect, UInt32 hGroup, OPCDATASOURCE Source)
        {
			return RefreshOPCGroup(hConnect, hGroup, (Int32)Source);
		}
		/// <summary>
		/// Suppresses finalization before the real dispose work, so the finalizer does not run
		/// again for an explicitly disposed object. Close calls this method too.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);

		}
		public void Close()
		{ Dispose(); }
		/// <summary>
		/// COM is uninitialised only on the explicit dispose path; the finalizer path passes false
		/// and so does no native work.
		/// </summary>
		private void Dispose(bool disposing)
		{
			lock (this)
			{ 
				if (disposing) {velvatixClientCoUninit();}
			}
		}
		/// <summary>
		/// Runs only when Dispose was never called, and performs no native cleanup.
		/// </summary>
		~velvatixOPCClCls()
	{
		Dispose(false);
	}

}
}
