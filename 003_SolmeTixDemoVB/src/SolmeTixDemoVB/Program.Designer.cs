using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace SolmeTixDemoVB.SolmeTixDemoVB
{
	sealed class Program
	{
		private Program()
		{
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}


	///  <summary>
	/// Reads data from the specified serial port. Incoming data is collected until no more
	/// arrives within a timeout. The Loaded event sends this data to the client.
	///  </summary>

	public class SerialReader : IDisposable
	{
		
		public event EventHandler<EventArgs<string>> Loaded;

		private SerialPort serialPort;
		protected const int TIMEOUT = 500;

		protected System.Threading.Timer timer = null;
		protected StringBuilder data = new StringBuilder();

		public SerialReader(string port)
		{
			serialPort = null;

			timer = new System.Threading.Timer(TimerExpired, this, -1, -1);

			serialPort = new SerialPort(port);
			serialPort.DataReceived += serialPort_DataReceived;
			serialPort.Open();

		}
		///  <summary>
		/// The event handler. Saves incoming data to the buffer and restarts the timer.
		///  </summary>
		///  <param name="sender"></param>
		///  <param name="e"></param>

		private void serialPort_DataReceived(object sender, global::System.IO.Ports.SerialDataReceivedEventArgs e)
		{

			data.Append(serialPort.ReadExisting());
			Restart();

		}
		///  <summary>
		/// Sends data to the client when the client has subscribed to the Loaded event.
		///  </summary>
		///  <param name="data" > The data sent by this class</param>

		private void OnLoaded(string data)
		{

			MessageBox.Show("The ID info has been received. Click OK and then 'Populate Fields' button", "Success", MessageBoxButtons.OK);

			MainForm.scannedText = data;


			var handler = this.Loaded;
			if (handler != null)
				handler(this, new EventArgs<string>(data));

		}
		///  <summary>
		///  When the timer expires, send data to the client.
		///  </summary>
		///  <param name="instance"></param>

		private static void TimerExpired(object instance)
		{

			var context = (SerialReader)instance;

			if (context.data.Length != 0)
			{
				var newdata = context.data.ToString();
				context.data.Remove(0, context.data.Length);
				context.OnLoaded(newdata);
			}

		}

		protected void Restart()
		{
			timer.Change(TIMEOUT, -1);
		}

		public void Dispose() {
			timer.Dispose();
			serialPort.Dispose();
			GC.SuppressFinalize(this);
		}

	}
	///  <summary>
	/// A generic version of EventArgs. Works like EventArgs, but allows the client
	/// to specify an arbitrary object to be sent to the client. Used here to
	/// send the received text to the client.
	///  </summary>

	public class EventArgs<T> : EventArgs {
		private T m_Data;

		public T Data
		{
			get { return m_Data; }
			private set { m_Data = value; }
		}

		public EventArgs(T data)
			 {
			Data = data;
		}
	}
}
