using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Configuration;
using System.IO.Ports;
using Nautilus;
using SolmeTixDemoVB.SolmeTixDemoVB;

namespace SolmeTixDemoVB
{
	
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class MainForm : Form
	{

		private System.ComponentModel.IContainer components;

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
			this.serialPorts = new System.Windows.Forms.ToolStripComboBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tbllbl = new System.Windows.Forms.Label();
			this.tbl = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.tbf = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this._address = new System.Windows.Forms.TextBox();
			this._openBtn = new System.Windows.Forms.Button();
			this._okBtn = new System.Windows.Forms.Button();
			this._computerId = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.MenuStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			//MenuStrip1
			//
			this.MenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.serialPorts });
			this.MenuStrip1.Location = new System.Drawing.Point(0, 0);
			this.MenuStrip1.Name = "MenuStrip1";
			this.MenuStrip1.Size = new System.Drawing.Size(293, 27);
			this.MenuStrip1.TabIndex = 4;
			this.MenuStrip1.Text = "MenuStrip1";
			//
			//serialPorts
			//
			this.serialPorts.Name = "serialPorts";
			this.serialPorts.Size = new System.Drawing.Size(121, 23);
			//
			//Label2
			//
			this.Label2.AutoSize = true;
			this.Label2.BackColor = System.Drawing.Color.Transparent;
			this.Label2.Location = new System.Drawing.Point(135, 7);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(85, 13);
			this.Label2.TabIndex = 5;
			this.Label2.Text = "Select COM-port";
			//
			//label7
			//
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(12, 57);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(127, 13);
			this.label7.TabIndex = 23;
			this.label7.Text = "3) Click \"Populate Fields\"";
			//
			//label6
			//
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(12, 44);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(73, 13);
			this.label6.TabIndex = 22;
			this.label6.Text = "2) Scan an ID";
			//
			//label5
			//
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(12, 31);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(98, 13);
			this.label5.TabIndex = 21;
			this.label5.Text = "1) Select COM Port";
			//
			//tbllbl
			//
			this.tbllbl.AutoSize = true;
			this.tbllbl.Location = new System.Drawing.Point(12, 165);
			this.tbllbl.Name = "tbllbl";
			this.tbllbl.Size = new System.Drawing.Size(58, 13);
			this.tbllbl.TabIndex = 33;
			this.tbllbl.Text = "Last Name";
			//
			//tbl
			//
			this.tbl.Location = new System.Drawing.Point(12, 184);
			this.tbl.Name = "tbl";
			this.tbl.Size = new System.Drawing.Size(260, 20);
			this.tbl.TabIndex = 32;
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.Location = new System.Drawing.Point(12, 124);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(57, 13);
			this.Label1.TabIndex = 31;
			this.Label1.Text = "First Name";
			//
			//tbf
			//
			this.tbf.Location = new System.Drawing.Point(12, 143);
			this.tbf.Name = "tbf";
			this.tbf.Size = new System.Drawing.Size(260, 20);
			this.tbf.TabIndex = 30;
			//
			//label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 207);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(45, 13);
			this.label3.TabIndex = 29;
			this.label3.Text = "Address";
			//
			//_address
			//
			this._address.Location = new System.Drawing.Point(12, 226);
			this._address.Name = "_address";
			this._address.Size = new System.Drawing.Size(260, 20);
			this._address.TabIndex = 28;
			//
			//_openBtn
			//
			this._openBtn.Location = new System.Drawing.Point(74, 252);
			this._openBtn.Name = "_openBtn";
			this._openBtn.Size = new System.Drawing.Size(120, 23);
			this._openBtn.TabIndex = 26;
			this._openBtn.Text = "Populate Fields";
			this._openBtn.UseVisualStyleBackColor = true;
			//
			//_okBtn
			//
			this._okBtn.Location = new System.Drawing.Point(200, 252);
			this._okBtn.Name = "_okBtn";
			this._okBtn.Size = new System.Drawing.Size(75, 23);
			this._okBtn.TabIndex = 27;
			this._okBtn.Text = "OK";
			this._okBtn.UseVisualStyleBackColor = true;
			//
			//_computerId
			//
			this._computerId.Location = new System.Drawing.Point(12, 96);
			this._computerId.Name = "_computerId";
			this._computerId.Size = new System.Drawing.Size(260, 20);
			this._computerId.TabIndex = 25;
			//
			//Label4
			//
			this.Label4.AutoSize = true;
			this.Label4.Location = new System.Drawing.Point(12, 80);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(66, 13);
			this.Label4.TabIndex = 24;
			this.Label4.Text = "Computer ID";
			//
			//MainForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(293, 289);
			this.Controls.Add(this.tbllbl);
			this.Controls.Add(this.tbl);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.tbf);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._address);
			this.Controls.Add(this._openBtn);
			this.Controls.Add(this._okBtn);
			this.Controls.Add(this._computerId);
			this.Controls.Add(this.Label4);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.MenuStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MainMenuStrip = this.MenuStrip1;
			this.Name = "MainForm";
			this.Text = "MainForm";
			this.MenuStrip1.ResumeLayout(false);
			this.MenuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.MenuStrip _MenuStrip1;
		internal virtual System.Windows.Forms.MenuStrip MenuStrip1
		{
			get { return _MenuStrip1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _MenuStrip1 = value; }
		}
		private System.Windows.Forms.ToolStripComboBox _serialPorts;
		internal virtual System.Windows.Forms.ToolStripComboBox serialPorts
		{
			get { return _serialPorts; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler value1 = serialPorts_SelectedIndexChanged;
				if (_serialPorts != null)
					_serialPorts.SelectedIndexChanged -= value1;
				_serialPorts = value;
				if (_serialPorts != null)
					_serialPorts.SelectedIndexChanged += value1;
			}
		}
		private System.Windows.Forms.Label _Label2;
		internal virtual System.Windows.Forms.Label Label2
		{
			get { return _Label2; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label2 = value; }
		}
		private System.Windows.Forms.Label _label7;
		
		private System.Windows.Forms.Label label7
		{
			get { return _label7; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _label7 = value; }
		}
		private System.Windows.Forms.Label _label6;

		private System.Windows.Forms.Label label6
		{
			get { return _label6; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _label6 = value; }
		}
		private System.Windows.Forms.Label _label5;

		private System.Windows.Forms.Label label5
		{
			get { return _label5; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _label5 = value; }
		}
		private System.Windows.Forms.Label _tbllbl;

		private System.Windows.Forms.Label tbllbl
		{
			get { return _tbllbl; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _tbllbl = value; }
		}
		private System.Windows.Forms.TextBox _tbl;

		private System.Windows.Forms.TextBox tbl
		{
			get { return _tbl; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _tbl = value; }
		}
		private System.Windows.Forms.TextBox _tbf;

		private System.Windows.Forms.TextBox tbf
		{
			get { return _tbf; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _tbf = value; }
		}
		private System.Windows.Forms.Label _label3;

		private System.Windows.Forms.Label label3
		{
			get { return _label3; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _label3 = value; }
		}
		private System.Windows.Forms.TextBox __address;

		private System.Windows.Forms.TextBox _address
		{
			get { return __address; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { __address = value; }
		}
		private System.Windows.Forms.Button __openBtn;

		private System.Windows.Forms.Button _openBtn
		{
			get { return __openBtn; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler value1 = _openBtn_Click;
				if (__openBtn != null)
					__openBtn.Click -= value1;
				__openBtn = value;
				if (__openBtn != null)
					__openBtn.Click += value1;
			}
		}
		private System.Windows.Forms.Button __okBtn;

		private System.Windows.Forms.Button _okBtn
		{
			get { return __okBtn; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler value1 = _okBtn_Click;
				if (__okBtn != null)
					__okBtn.Click -= value1;
				__okBtn = value;
				if (__okBtn != null)
					__okBtn.Click += value1;
			}
		}
		private System.Windows.Forms.TextBox __computerId;

		private System.Windows.Forms.TextBox _computerId
		{
			get { return __computerId; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { __computerId = value; }
		}
		private System.Windows.Forms.Label _Label4;

		private System.Windows.Forms.Label Label4
		{
			get { return _Label4; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label4 = value; }
		}
		private System.Windows.Forms.Label Label1
		{
			get { return _Label1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label1 = value; }
		}
		private System.Windows.Forms.Label _Label1;

		private SerialReader reader;
		private Config cfg;

		public MainForm()
		{
			Load += MainForm_Load;
			cfg = Config.Default;
			_dl = new DriverLicense();
			InitializeComponent();
			Text = Application.ProductName;
			cfg.PropertyChanged += Default_SettingChanging;
			InitializeMenu();
		}
		///  <summary>
		/// Unsubscribe from the reader's Loaded event and release its resources.
		///  </summary>

		private void UnsubscribeAll()
		{
			UnsubscribeReader();
			cfg.PropertyChanged -= Default_SettingChanging;
		}
		///  <summary>
		/// When a setting has changed, save the settings.
		///  </summary>
		///  <param name="sender"></param>
		///  <param name="e"></param>

		private void Default_SettingChanging(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
		{
			((global::System.Configuration.ApplicationSettingsBase)sender).Save();
		}
		///  <summary>
		/// Display a list of the serial ports on the computer.
		///  </summary>

		private void InitializeMenu()
		{

			var ports = SerialPort.GetPortNames();
			serialPorts.Items.AddRange(ports);
			if (ports.Contains(cfg.SerialPort))
				serialPorts.SelectedItem = cfg.SerialPort;

		}
		///  <summary>
		/// First try to use the port the user selected the last time the program ran. Failing
		/// that, look for a single serial port on the computer. Failing that, display an error message.
		///  </summary>

		private void InitializeReadingDevice()
		{

			var device = cfg.SerialPort;

			try {
				if (string.IsNullOrEmpty(device)) {
					if (!TrySerialPort(ref device))
						return;
				}
				UnsubscribeReader();
				reader = new SerialReader(device);
				reader.Loaded += OnDataLoaded;
            } catch (global::System.IO.IOException ex) {
				ProjectData.SetProjectError(ex);
				var exception = ex;
				var message = exception.Message;
				MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ProjectData.ClearProjectError();
			}

		}
		///  <summary>
		/// Branch depending on how many serial ports were found on the computer. With exactly
		/// one port, assume that's the port to use and update the app settings to indicate that.
		///  </summary>
		///  <param name="device"></param>
		///  <returns>True if a port that likely is suitable was found.</returns>


		protected bool TrySerialPort(ref string device)
		{

			device = string.Empty;
			var ports = SerialPort.GetPortNames();

			switch (ports.Length) {
				case 0:
					MessageBox.Show(My.Resources.ResStrings.SerialPortNotFound, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				case 1:
					cfg.SerialPort = ports[0];
					device = ports[0];
					break;
				default:
					MessageBox.Show(My.Resources.ResStrings.SelectSerialPort, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
			}

			return true;

		}
		///  <summary>
		/// If we have a Reader object, unsubscribe from its Loaded event and release any
		/// resources it uses.
		///  </summary>


		private void UnsubscribeReader()
		{

			if ((reader != null)) {
				reader.Loaded -= OnDataLoaded;
				reader.Dispose();
			}

		}

		public void MM(){
		 
		    MessageBox.Show("l;'");  
		}
		public void OnDataLoaded(object sender, EventArgs<string> e)
		{
		}

		private void _okBtn_Click(object sender, EventArgs e)
		{
			Close();
		}
		private DriverLicense _dl;
		public static string scannedText = "";
		private void _openBtn_Click(object sender, EventArgs e)
		{
			
			
			bool succ = _dl.ExtractInfo(scannedText);
			if(!succ)
				succ = _dl.ExtractInfo(scannedText);
			
			if(!succ)
				MessageBox.Show("Cannot parse the driver license", "Error"); 
			else
			{
				tbf.Text = _dl.FirstName;
				tbl.Text = _dl.LastName;
				_address.Text = _dl.Address1;
			}
			
		}
		private void serialPorts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			cfg.SerialPort = serialPorts.SelectedItem.ToString();
			InitializeReadingDevice();
		}
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			_computerId.Text = DriverLicense.ComputerId;
		}

	}
}
