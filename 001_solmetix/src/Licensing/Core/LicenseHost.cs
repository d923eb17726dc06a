/*
 * Finds a license file and passes its path to ne8.Reb.zT7. It then logs the key/value pairs read
 * back through ne8.Reb.mpZ() and turns one key into Edition and EditionName. GetLicenseMessage and
 * GetExpirationDate read that same mpZ() object each time they are called. StateChanged and Closed
 * are events whose subscription is lock-free, and they are raised through the protected virtual On
 * methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Permissions;
using Nautilus;
using Nautilus.Properties;
namespace Licensing.Core
{
	[System.ComponentModel.LicenseProvider(typeof(TALNOZO.jBN))]
	[HostProtection(SecurityAction.LinkDemand, SharedState = true)]
	internal class LicenseHost
	{
		private System.EventHandler stateChangedHandlers;
		#region Zdarzenia
		public event System.EventHandler StateChanged
		 {
			add
			 {
				// Delegate.Combine is repeated on the latest field value until CompareExchange
				// confirms no other thread changed the list in between, so concurrent
				// subscriptions are not lost. Closed uses the same loop.
				EventHandler handler = stateChangedHandlers;
				EventHandler handler2;
				do
				 {
					handler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, value2, handler2);
				 }
				while ((object)handler != handler2);
			 }
			remove
			 {
				EventHandler handler = stateChangedHandlers;
				EventHandler handler2;
				do
				 {
					handler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, value2, handler2);
				 }
				while ((object)handler != handler2);
			 }
		 }

		protected virtual void OnStateChanged()
		 {
			// With no subscribers the field is null and nothing is raised.
			if (stateChangedHandlers != null)
			 {
				stateChangedHandlers(this, new EventArgs());
			 }
		 }
		#endregion


		public event System.EventHandler Closed {
			add
			 {
				EventHandler handler = closedHandlers;
				EventHandler handler2;
				do
				 {
					handler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref closedHandlers, value2, handler2);
				 }
				while ((object)handler != handler2);
			 }
			remove
			 {
				EventHandler handler = closedHandlers;
				EventHandler handler2;
				do
				 {
					handler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(handler2, value);
					handler = System.Threading.Interlocked.CompareExchange(ref closedHandlers, value2, handler2);
				 }
				while ((object)handler != handler2);
			 }
		}

		protected virtual void OnClosed()
		 {
			if (closedHandlers != null)
			 {
				closedHandlers(this, new EventArgs());
			 }
		 }

		public string LicenseFolder = "";

		
		private System.EventHandler closedHandlers;
		/// <summary>
		/// This is the position reached in the list last passed to LogMessages, and it is kept
		/// across calls.
		/// </summary>
		private int nextLogIndex = 0;
		internal cC0.FeatureLevel Edition;
		internal string EditionName = "";
		internal string LicenseFilePath = "";

		/// <summary>
		/// LicenseManager.Validate throws when the class's license provider grants no valid
		/// license, which leaves the type unusable.
		/// </summary>
		static LicenseHost()
		 {
			LicenseManager.Validate(typeof(LicenseHost));
		 }

		internal void LocateLicenseFile()
		 {
			// When this resource-string check is true, the method returns at once and
			// LicenseFilePath and Edition stay unchanged.
			if (StringPool.ResourceStrings.Qvo(4))
				return;
			Loger.AddToLog(StringPool.ResourceStrings.TvA(1382));
			var cachedLicencingServerPath = StringPool.ResourceStrings.TvA(1412);
			if (String.IsNullOrEmpty(this.LicenseFolder))
			 {
				// Folders are searched in this order: the ';'-separated entries of one environment
				// variable, a second variable, the executing assembly's folder, the entry
				// assembly's folder, then the CodeBase folder. An unset variable gives an empty
				// entry, which Path.Combine turns into the bare file name, resolved against the
				// current directory.
				var allDIRS = (Environment.GetEnvironmentVariable(StringPool.ResourceStrings.TvA(1436)) ?? string.Empty).Split(';').ToList();
				allDIRS.Add(Environment.GetEnvironmentVariable(StringPool.ResourceStrings.TvA(1448)) ?? string.Empty);
				var pradir = Assembly.GetEntryAssembly();
				var stardir = Assembly.GetExecutingAssembly();
				allDIRS.Add(Path.GetDirectoryName(stardir.Location));
				// GetEntryAssembly can return null, for example when unmanaged code started the
				// process, so that folder is then left out.
				if (pradir != null)
				 {
					allDIRS.Add(Path.GetDirectoryName(pradir.Location));
				 }
				else
				 {
					Loger.AddToLog(StringPool.ResourceStrings.TvA(1464));
				 }

				if (stardir != null)
				 {
					if (stardir.Location != null)
						Loger.AddToLog(StringPool.ResourceStrings.TvA(1510) + Path.GetDirectoryName(stardir.Location));
					else
						Loger.AddToLog(StringPool.ResourceStrings.TvA(1570));
				 }
				else
				 {
					Loger.AddToLog(StringPool.ResourceStrings.TvA(1642));
				 }

				if (pradir != null)
				 {
					if (pradir.Location != null)
						Loger.AddToLog(StringPool.ResourceStrings.TvA(1696) + Path.GetDirectoryName(pradir.Location));
					else
						Loger.AddToLog(StringPool.ResourceStrings.TvA(1748));
				 }
				else
				 {
					Loger.AddToLog(StringPool.ResourceStrings.TvA(1464));
				 }

				var path = Assembly.GetExecutingAssembly().CodeBase.Replace(StringPool.ResourceStrings.TvA(1812), "");
				allDIRS.Add(Path.GetDirectoryName(path));
				// FirstOrDefault keeps the first candidate whose file exists, so earlier folders
				// win, and null means none was found.
				cachedLicencingServerPath =
					allDIRS.Where(p => p != null)
						.Select(e => new KeyValuePair<string, string>(e, Path.Combine(e, StringPool.ResourceStrings.TvA(1412))))
						.Where(e => File.Exists(e.Value)).Select(e => e.Value).FirstOrDefault();
				Loger.AddToLog(StringPool.ResourceStrings.TvA(1832) + (cachedLicencingServerPath == null ? StringPool.ResourceStrings.TvA(1862) : cachedLicencingServerPath));
				Loger.AddToLog(
					StringPool.ResourceStrings.TvA(1874) + (File.Exists(cachedLicencingServerPath) ? StringPool.ResourceStrings.TvA(1934) : StringPool.ResourceStrings.TvA(1904)));
			 }
			else
			 {
				// A set LicenseFolder skips the search: the path is plain concatenation, with no
				// separator added and no existence check.
				cachedLicencingServerPath = this.LicenseFolder + StringPool.ResourceStrings.TvA(1956);
			 }

			if (cachedLicencingServerPath != null)
			 {
				Loger.AddToLog(StringPool.ResourceStrings.TvA(1982));
				LicenseFilePath = cachedLicencingServerPath;
				// LicenseFilePath is assigned before zT7 runs, so it holds the path even if that
				// call throws.
				ne8.Reb.zT7(cachedLicencingServerPath);
				Loger.AddToLog(StringPool.ResourceStrings.TvA(2022) + cachedLicencingServerPath);
				Loger.AddToLog(string.Format(StringPool.ResourceStrings.TvA(2076), ne8.Reb.mpZ().iee()));
				foreach (var key in ne8.Reb.mpZ().ofN().GetKeyList())
				 {
					Loger.AddToLog(String.Format(StringPool.ResourceStrings.TvA(2114), key, ne8.Reb.mpZ().ofN()[key]));
					if (key.ToString().ToUpper().Equals(StringPool.ResourceStrings.TvA(2138)))
					 {
						int editionsInitType;
						// Example: a value of "2" becomes (cC0.FeatureLevel)2 even if no member
						// has that value. A later matching key overwrites an earlier one.
						if (Int32.TryParse(ne8.Reb.mpZ().ofN()[key].ToString(), out editionsInitType))
						 {
							this.Edition = (cC0.FeatureLevel) editionsInitType;
							EditionName = Edition.ToString(StringPool.ResourceStrings.TvA(2158));
							Loger.AddToLog(String.Format(StringPool.ResourceStrings.TvA(2164), Edition));
							Loger.AddToLog(StringPool.ResourceStrings.TvA(2192) + EditionName);
						 }
						else
						 {
							// A non-numeric value is only logged, and Edition and EditionName keep
							// their previous values.
							Loger.AddToLog(StringPool.ResourceStrings.TvA(2226) +
							               ne8.Reb.mpZ().ofN()[key].ToString() +
							               StringPool.ResourceStrings.TvA(2302));
						 }
					 }
				 }
			 }
			else
			 {
				Loger.AddToLog(StringPool.ResourceStrings.TvA(2322));
			 }
		 }

		public string GetLicenseMessage()
		 {
			// vGR maps to lAw, three other statuses share mAX, and any other status falls to UAS.
			switch (ne8.Reb.mpZ().iee())
			 {
				case LeN.XeU.vGR:
					return Resources.lAw();
				case LeN.XeU.rGZ:
				case LeN.XeU.xGp:
				case LeN.XeU.eGl:
					return Resources.mAX();
				default:
					return Resources.UAS();
			 }
		 }

		/// <summary>
		///   Metoda służąca do logowania
		/// </summary>
		/// <param name="opis">Zapis do wykazu operacji</param>
		/// <param name="tablica">Lista komunikatów</param>
		private void LogMessages(string opis, List<string> tablica)
		 {
			Loger.AddToLog(opis.ToUpper());
			// Example: a first call with 3 entries logs indices 0–2 and sets nextLogIndex to 3. A
			// later call with 5 entries logs only indices 3 and 4, and a list of 3 or fewer logs
			// nothing.
			for (int i = this.nextLogIndex; i < tablica.Count; i++)
			 {
				Loger.AddToLog(StringPool.ResourceStrings.TvA(2364) + tablica[i]);
				this.nextLogIndex = i + 1;
			 }
		 }

		

		/// <summary>Zwraca datę wygaśnięcia licencji</summary>
		public DateTime GetExpirationDate()
		 {
			// The value is read from ne8.Reb.mpZ() on each call and is not cached on this
			// instance.
			return ne8.Reb.mpZ().ExpirationDate;
		 }
	}
}
