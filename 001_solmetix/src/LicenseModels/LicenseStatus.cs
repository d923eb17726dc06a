/*
 * Holds one license's state in memory. Most values are plain fields with a getter and setter, and
 * the constructor seeds the date, hardware ID and server strings. The reported license type can be
 * overridden through `dON` and `BOA`, which `iee` resolves. `GetLicenseData` and `SetLicenseData`
 * hold no field of their own. Under the provider's shared lock they load a record through the
 * provider and read or rewrite its licensee text.
 */
using System;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using System.Web.Services.Description;

using ProtectedLicenseProvider = TALNOZO.jBN;

namespace LicenseModels
{
	// Summary:
	//     Specifies the possible states of an updater license.
	internal class LicenseStatus
	{
		DateTime _InternalExpirationDate;
		bool _Expired;
		bool _Trial;
		int _ExpirationDays;
		int _DaysRemaining;
		int _Executions;
		int _MaxExecutions;
		int _ExecutionLimit;
		bool _Offline;
		bool _Network;
		int _Runtime;
		bool _RuntimeLicense;
		int _GlobalTime;
		int _InstanceLimit;
		int _Instances;
		bool _Locked;
		bool _Silent;
		bool _Validated;
		string _HardwareID;
		System.Collections.SortedList _HardwareIDs;
		LeN.XeU _LicenseType;
		LeN.XeU _SecondaryLicenseType;
		LeN.XeU _TertiaryLicenseType;
		Storage.ResourceLocation _LicenseSource;
		bool _FloatingEnabled;
		string _LicenseServer;
		bool _FloatingLicense;
		string _ServerAddress;
		bool _Registered;
		bool _Activated;
		bool _Synced;
		bool _Ready;
		bool _Demo;
		bool _Evaluated;
		bool _Local;

		/// <summary>
		/// Takes effect only when BOA is one of the types checked in iee.
		/// </summary>
		internal bool dON;

		internal LeN.XeU BOA;

		/// <summary>
		/// The expiration date starts at construction time, not at some fixed value. The hardware
		/// ID comes from the provider. The server name and the address are both seeded from the
		/// same resource-string key.
		/// </summary>
		internal LicenseStatus()
		{
			_InternalExpirationDate = DateTime.Now;
			_HardwareID = ProtectedLicenseProvider.EBv.bWv;
			_HardwareIDs = new System.Collections.SortedList();
			_LicenseServer = Hashing.ResourceStrings.QuITZc9km(42936);
			_ServerAddress = Hashing.ResourceStrings.QuITZc9km(42936);
		}

        /// <summary>
        /// `GetFloatingLicense` and `WO1` go through the `FloatingLicense` property, so both pairs
        /// share the one `_FloatingLicense` field.
        /// </summary>
        public bool GetFloatingLicense()
        {
            return FloatingLicense;
        }
        public void WO1(bool value)
        {
            FloatingLicense = value;
        }
        public string GetServerAddress()
        {
            return _ServerAddress;
        }
        public void yeL(string value)
        {
            _ServerAddress = value;
        }

		/// <summary>
		/// For example, with `dON` true and `BOA` set to `NetPublish2`, this returns `NetPublish2`
		/// whatever `_LicenseType` holds. With `dON` true but `BOA` set to any other type, or with
		/// `dON` false, it returns `_LicenseType`.
		/// </summary>
		public LeN.XeU iee()
		{
			if (dON)
			{
				if (BOA == LeN.XeU.MasterEncode || 
					BOA == LeN.XeU.NetPublish || 
					BOA == LeN.XeU.NetPublish2 ||
					BOA == LeN.XeU.dedico)
					return BOA;
			}
			return _LicenseType;
		}
		/// <summary>
		/// Does not clear an active override, so iee may not return the value set here.
		/// </summary>
		public void Oef(LeN.XeU value)
		{
			_LicenseType = value;
		}

		public LeN.XeU GetSecondaryLicenseType()
		{
			return _SecondaryLicenseType;
		}
		public void EeN(LeN.XeU value)
		{
			_SecondaryLicenseType = value;
		}

		public LeN.XeU GetTertiaryLicenseType()
		{
			return _TertiaryLicenseType;
		}
		public void xeq(LeN.XeU value)
		{
			_TertiaryLicenseType = value;
		}

		/// <summary>
		/// Records which `Storage.ResourceLocation` the license was read from. Nothing in this
		/// class sets it apart from `weE`.
		/// </summary>
		public Storage.ResourceLocation Jea()
		{
			return _LicenseSource;
		}
		public void weE(Storage.ResourceLocation value)
		{
			_LicenseSource = value;
		}

		public bool IsFloatingEnabled()
		{
			return _FloatingEnabled;
		}
		public void SetFloatingEnabled(bool value)
		{
			_FloatingEnabled = value;
		}

		public bool FloatingLicense
		{
			get { return _FloatingLicense; }
			set { _FloatingLicense = value; }
		}

		public string LicenseServer
		{
			get { return _LicenseServer; }
			set { _LicenseServer = value; }
		}

		#region Desktop license values

		// Summary:
		//     Gets or sets the day when the license expires.
		public DateTime ExpirationDate
		{
			get { return _InternalExpirationDate; }
			set { _InternalExpirationDate = value; }
		}

		/// <summary>
		/// This is a stored flag set through `pfs`. It is never computed from `ExpirationDate`, so
		/// the two can disagree until a caller updates both.
		/// </summary>
		public bool IsExpired()
		{
			return _Expired;
		}
		public void pfs(bool value)
		{
			_Expired = value;
		}

		public bool IsTrial()
		{
			return _Trial;
		}
		public void gfS(bool value)
		{
			_Trial = value;
		}

		/// <summary>
		/// Gets or sets the number of days this licence will work.
		/// </summary>
		/// <value>The expiration days.</value>
		public int ExpirationDays
		{
			get { return _ExpirationDays; }
			set { _ExpirationDays = value; }
		}

		/// <summary>
		/// The day count is stored as given through `tfD` and is not derived from `ExpirationDate`.
		/// </summary>
		public int GetDaysRemaining()
		{
			return _DaysRemaining;
		}
		public void tfD(int value)
		{
			_DaysRemaining = value;
		}

		/// <summary>
		/// Gets or sets the number of executions this license allows.
		/// </summary>
		/// <value>The executions.</value>
		public int Executions
		{
			get { return _Executions; }
			set { _Executions = value; }
		}

		/// <summary>
		/// `_ExecutionLimit`, `_MaxExecutions` and `Executions` are independent fields. This class
		/// enforces no relation between them.
		/// </summary>
		public int GetExecutionLimit()
		{
			return _ExecutionLimit;
		}
		public void If0(int value)
		{
			_ExecutionLimit = value;
		}

		public bool IsOffline()
		{
			return _Offline;
		}
		public void jf5(bool value)
		{
			_Offline = value;
		}

		public bool IsNetwork()
		{
			return _Network;
		}
		public void Ufc(bool value)
		{
			_Network = value;
		}

		/// <summary>
		/// Gets or sets the runtime.
		/// </summary>
		/// <value>The runtime.</value>
		public int Runtime
		{
			get { return _Runtime; }
			set { _Runtime = value; }
		}

		public bool IsRuntimeLicense()
		{
			return _RuntimeLicense;
		}
		public void jfT(bool value)
		{
			_RuntimeLicense = value;
		}

		public int GlobalTime
		{
			get { return _GlobalTime; }
			set { _GlobalTime = value; }
		}

		public int GetInstanceLimit()
		{
			return _InstanceLimit;
		}
		public void ffb(int value)
		{
			_InstanceLimit = value;
		}

		public int Instances
		{
			get { return _Instances; }
			set { _Instances = value; }
		}

		public bool IsLocked()
		{
			return _Locked;
		}
		public void JfW(bool value)
		{
			_Locked = value;
		}

		public bool IsSilent()
		{
			return _Silent;
		}
		public void Ofn(bool value)
		{
			_Silent = value;
		}

		/// <summary>
		/// Reads the licensee text from a record loaded through the provider. Any exception in the
		/// load or the replace is swallowed, and an empty string is returned instead. When the load
		/// chain leaves the record null, a fresh record is used, so the result is whatever a new
		/// record's licensee holds.
		/// </summary>
		public string GetLicenseData()
		{
			// `GetLicenseData` and `SetLicenseData` lock the provider's shared object, so that
			// code locking the same object cannot run a load or write in between.
			lock (ProtectedLicenseProvider.Rxr)
			{
				try
				{
					ProtectedLicenseProvider.T3u(true);
					ProtectedLicenseProvider.iBq record = null;
					ProtectedLicenseProvider.e3Y(ref record, null, true);
					ProtectedLicenseProvider.r3r(ref record, GetType(), null);
					ProtectedLicenseProvider.h3b(ref record, null, true);
					if (record == null)
						record = new ProtectedLicenseProvider.iBq();
					// Replaces one resource string with another. `SetLicenseData` applies the
					// reverse replacement before storing, so a value written there reads back in
					// this form.
					string id = record.licensee.Replace(Hashing.ResourceStrings.QuITZc9km(51522), Hashing.ResourceStrings.QuITZc9km(33240));
					return id;
				}
				catch { }

				return "";
			}
		}

		/// <summary>
		/// Runs the same load sequence as `GetLicenseData`, swaps in the new licensee and writes
		/// the record back with `g3x`. Failures are swallowed, so the caller gets no sign that
		/// nothing was stored. A null value throws inside `Replace`, is caught, and leaves the
		/// stored record unchanged.
		/// </summary>
		public void SetLicenseData(string value)
		{
			lock (ProtectedLicenseProvider.Rxr)
			{
				try
				{
					ProtectedLicenseProvider.T3u(true);
					ProtectedLicenseProvider.iBq record = null;
					ProtectedLicenseProvider.e3Y(ref record, null, true);
					ProtectedLicenseProvider.r3r(ref record, GetType(), null);
					ProtectedLicenseProvider.h3b(ref record, null, true);
					if (record == null)
						record = new ProtectedLicenseProvider.iBq();

					record.licensee = value.Replace(Hashing.ResourceStrings.QuITZc9km(33240), Hashing.ResourceStrings.QuITZc9km(51522));

					ProtectedLicenseProvider.g3x(ref record, GetType(), true, null);
				}
				catch { }
			}
		}

		public bool IsValidated()
		{
			return _Validated;
		}
		public void neV(bool value)
		{
			_Validated = value;
		}

		/// <summary>
		/// Hardware ID of the machine the license is tied to
		/// </summary>
		/// <value>The hardware ID.</value>
		public string HardwareID
		{
			get { return _HardwareID; }
			set { _HardwareID = value; }
		}

		/// <summary>
		/// `SetCache` swaps in the caller's list instance rather than copying its entries. Later
		/// changes through either reference show up in both places, and a null list can be stored.
		/// </summary>
		public System.Collections.SortedList ofN()
		{
			return _HardwareIDs;
		}
		public void SetCache(System.Collections.SortedList value)
		{
			_HardwareIDs = value;
		}

		public bool IsRegistered()
		{
			return _Registered;
		}
		public void afp(bool value)
		{
			_Registered = value;
		}

		public bool IsActivated()
		{
			return _Activated;
		}
		public void jfz(bool value)
		{
			_Activated = value;
		}

		public bool IsSynced()
		{
			return _Synced;
		}
		public void aOk(bool value)
		{
			_Synced = value;
		}

		public bool IsReady()
		{
			return _Ready;
		}
		public void bfK(bool value)
		{
			_Ready = value;
		}

		public bool IsDemo()
		{
			return _Demo;
		}
		public void Dfu(bool value)
		{
			_Demo = value;
		}

		public bool IsEvaluated()
		{
			return _Evaluated;
		}
		public void TOJ(bool value)
		{
			_Evaluated = value;
		}

		public bool IsLocal()
		{
			return _Local;
		}
		public void fO4(bool value)
		{
			_Local = value;
		}

		/// <summary>
		/// The `bOR` setter stores the value without checking it against `Executions` or the
		/// execution limit.
		/// </summary>
		public int GetMaxExecutions()
		{
			return _MaxExecutions;
		}
		public void bOR(int value)
		{
			_MaxExecutions = value;
		}

		#endregion
		
	}
}
