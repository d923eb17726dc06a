/*
 * Shows a small registration form that puts the computer id in a text box when it loads. When the
 * user picks a file, its whole text goes to a DriverLicense parser, and the parsed first name,
 * last name and first address line are copied into text boxes. One parser object is created with
 * the form and reused for every file opened. OK closes the form.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace DemoApp
{
    /// <summary>
    /// This shows a simple registration form.
    /// </summary>
    public class DemoForm : Form
    {
        private Button _okBtn;
        private TextBox _computerId;
        private Label label1;

        //Nautilus dll test
        private Nautilus.DriverLicense _dl = new Nautilus.DriverLicense();
        private TextBox _address;
        private Label label3;
        private Button _openBtn;
        private Label label2;
        private TextBox tbln;
        private Label label4;
        private TextBox tbfn;
        private Label label5;
        private System.ComponentModel.IContainer components = null;

        public DemoForm()
        {
            InitializeComponent();
        }

        private void DemoForm_Load(object sender, EventArgs e)
        {
            // ComputerId is read from the type itself, not from the _dl instance.
            _computerId.Text = Nautilus.DriverLicense.ComputerId;
        }

        private void _openBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                string tmp = File.ReadAllText(fileName);

                // If the first parse returns false, the same text is parsed once more, and the
                // error box appears only when both attempts fail.
                bool ret = _dl.ExtractInfo(tmp);
                if (!ret)
                {
                    ret = _dl.ExtractInfo(tmp);
                }
                if (!ret)
                    MessageBox.Show("Cannot parse the driver license", "Error");
                else
                {
                    // The fields are updated only after a successful parse, so a failed file
                    // leaves the earlier values showing.
                    tbfn.Text = _dl.FirstName;
                    tbln.Text = _dl.LastName;
                    _address.Text = _dl.Address1;
                }

            }
        }

        private void _okBtn_Click(object sender, EventArgs e) 
        {
            Close();
        }

        private void label5_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _okBtn = new Button();
            _computerId = new TextBox();
            label1 = new Label();
            _address = new TextBox();
            label3 = new Label();
            _openBtn = new Button();
            label2 = new Label();
            tbln = new TextBox();
            label4 = new Label();
            tbfn = new TextBox();
            label5 = new Label();
            SuspendLayout();
            // 
            // _okBtn
            // 
            _okBtn.Location = new Point(197, 227);
            _okBtn.Name = "_okBtn";
            _okBtn.Size = new Size(75, 23);
            _okBtn.TabIndex = 0;
            _okBtn.Text = "OK";
            _okBtn.UseVisualStyleBackColor = true;
            _okBtn.Click += new EventHandler(_okBtn_Click);
            // 
            // _computerId
            // 
            _computerId.Location = new Point(12, 48);
            _computerId.Name = "_computerId";
            _computerId.Size = new Size(260, 20);
            _computerId.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 32);
            label1.Name = "label1";
            label1.Size = new Size(63, 13);
            label1.TabIndex = 2;
            label1.Text = "ComputerID";
            // 
            // _address
            // 
            _address.Location = new Point(12, 191);
            _address.Name = "_address";
            _address.Size = new Size(260, 20);
            _address.TabIndex = 4;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(12, 172);
            label3.Name = "label3";
            label3.Size = new Size(45, 13);
            label3.TabIndex = 5;
            label3.Text = "Address";
            // 
            // _openBtn
            // 
            _openBtn.Location = new Point(116, 227);
            _openBtn.Name = "_openBtn";
            _openBtn.Size = new Size(75, 23);
            _openBtn.TabIndex = 0;
            _openBtn.Text = "Open DL";
            _openBtn.UseVisualStyleBackColor = true;
            _openBtn.Click += new EventHandler(_openBtn_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(9, 133);
            label2.Name = "label2";
            label2.Size = new Size(58, 13);
            label2.TabIndex = 7;
            label2.Text = "Last Name";
            // 
            // tbln
            // 
            tbln.Location = new Point(12, 149);
            tbln.Name = "tbln";
            tbln.Size = new Size(260, 20);
            tbln.TabIndex = 6;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(12, 94);
            label4.Name = "label4";
            label4.Size = new Size(57, 13);
            label4.TabIndex = 9;
            label4.Text = "First Name";
            // 
            // tbfn
            // 
            tbfn.Location = new Point(12, 110);
            tbfn.Name = "tbfn";
            tbfn.Size = new Size(260, 20);
            tbfn.TabIndex = 8;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(18, 71);
            label5.Name = "label5";
            label5.Size = new Size(195, 13);
            label5.TabIndex = 10;
            label5.Text = "Contact DalviVia.net for your License file";
            label5.Click += new EventHandler(label5_Click);
            // 
            // DemoForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(tbfn);
            Controls.Add(label2);
            Controls.Add(tbln);
            Controls.Add(label3);
            Controls.Add(_address);
            Controls.Add(label1);
            Controls.Add(_computerId);
            Controls.Add(_openBtn);
            Controls.Add(_okBtn);
            Name = "DemoForm";
            Text = "Reristration Form Demo";
            Load += new EventHandler(DemoForm_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
