// Stand-in for the licence server and the licence-server host: no licence server exists for
// this build. The client reaches no server and so never grants a licence: every request
// fails. The host's listener binds its port but serves no sessions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;

namespace TALNOZO
{
	internal partial class jBN : LicenseProvider
	{
		/// <summary>Client of the licence server.</summary>
		internal class uBH
		{
			internal uBH(string host, int port)
			{
			}

			internal void Connect()
			{
				throw new InvalidOperationException();
			}

			internal byte[] fwm(byte[] request, int requestType)
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>A session of the licence-server host.</summary>
		internal class oB9 : EventArgs
		{
			internal void Woy()
			{
			}
		}

		/// <summary>Notification of the licence-server host.</summary>
		internal class YBa : EventArgs
		{
		}

		/// <summary>One listening address of the licence-server host.</summary>
		internal class lB3
		{
			private readonly ActiveTcpListener listener;

			private readonly List<oB9> sessions = new List<oB9>();

			internal lB3(zBS host, IPAddress address, int port)
			{
				listener = new ActiveTcpListener(address, port);
				listener.Start();
			}

			internal ActiveTcpListener tctMRJ9pw4()
			{
				return listener;
			}

			internal IEnumerable<oB9> Fa4Mn2ogh2()
			{
				return sessions;
			}

			internal void ofxMwv7wf9(bool stop)
			{
				if (stop)
				{
					listener.Stop();
				}
			}

			internal int ctJML4Debg()
			{
				return sessions.Count;
			}
		}
	}
}
