/*
 * Edits one alarm setup. InitSettings copies an ALARMSETUP into the controls, the user edits them,
 * and GetSetup reads them back into a new ALARMSETUP. Finish closes the dialog with
 * DialogResult.OK and Cancel closes it with Cancel, so the caller can decide whether to keep the
 * result. The first group holds the digital-output settings and the second holds the e-mail
 * settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// Configure Alarm: the digital output bit and the e-mail raised by a probe past its limit.
    /// </summary>
    public class frmAlarm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkDio;
        private System.Windows.Forms.Label lblSn;
        private System.Windows.Forms.NumericUpDown spinsn;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.NumericUpDown spinport;
        private System.Windows.Forms.Label lblBit;
        private System.Windows.Forms.NumericUpDown spinbit;
        private System.Windows.Forms.Label lblMode;
        private System.Windows.Forms.ComboBox cboMode;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkEmail;
        private System.Windows.Forms.Label lblSmtp;
        private System.Windows.Forms.TextBox txtSmtp;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.TextBox txtTo;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.TextBox txtFrom;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        public frmAlarm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkDio = new System.Windows.Forms.CheckBox();
            this.lblSn = new System.Windows.Forms.Label();
            this.spinsn = new System.Windows.Forms.NumericUpDown();
            this.lblPort = new System.Windows.Forms.Label();
            this.spinport = new System.Windows.Forms.NumericUpDown();
            this.lblBit = new System.Windows.Forms.Label();
            this.spinbit = new System.Windows.Forms.NumericUpDown();
            this.lblMode = new System.Windows.Forms.Label();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkEmail = new System.Windows.Forms.CheckBox();
            this.lblSmtp = new System.Windows.Forms.Label();
            this.txtSmtp = new System.Windows.Forms.TextBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.txtTo = new System.Windows.Forms.TextBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.txtFrom = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinsn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinbit)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkDio);
            this.groupBox1.Controls.Add(this.lblSn);
            this.groupBox1.Controls.Add(this.spinsn);
            this.groupBox1.Controls.Add(this.lblPort);
            this.groupBox1.Controls.Add(this.spinport);
            this.groupBox1.Controls.Add(this.lblBit);
            this.groupBox1.Controls.Add(this.spinbit);
            this.groupBox1.Controls.Add(this.lblMode);
            this.groupBox1.Controls.Add(this.cboMode);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(300, 160);
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Digital output";
            // 
            // chkDio
            // 
            this.chkDio.Location = new System.Drawing.Point(16, 20);
            this.chkDio.Name = "chkDio";
            this.chkDio.Size = new System.Drawing.Size(200, 24);
            this.chkDio.TabIndex = 0;
            this.chkDio.Text = "Set an output bit on alarm";
            // 
            // lblSn
            // 
            this.lblSn.Location = new System.Drawing.Point(16, 50);
            this.lblSn.Name = "lblSn";
            this.lblSn.Text = "Serial number";
            this.lblSn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // spinsn
            // 
            this.spinsn.Location = new System.Drawing.Point(168, 50);
            this.spinsn.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.spinsn.Name = "spinsn";
            this.spinsn.TabIndex = 1;
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(16, 76);
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "Port";
            this.lblPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // spinport
            // 
            this.spinport.Location = new System.Drawing.Point(168, 76);
            this.spinport.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.spinport.Name = "spinport";
            this.spinport.TabIndex = 2;
            // 
            // lblBit
            // 
            this.lblBit.Location = new System.Drawing.Point(16, 102);
            this.lblBit.Name = "lblBit";
            this.lblBit.Text = "Bit";
            this.lblBit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // spinbit
            // 
            this.spinbit.Location = new System.Drawing.Point(168, 102);
            this.spinbit.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            this.spinbit.Name = "spinbit";
            this.spinbit.TabIndex = 3;
            // 
            // lblMode
            // 
            this.lblMode.Location = new System.Drawing.Point(16, 128);
            this.lblMode.Name = "lblMode";
            this.lblMode.Text = "Output mode";
            this.lblMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboMode
            // 
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.Items.AddRange(new object[] { "Set on alarm", "Clear on alarm", "Pulse on alarm" });
            this.cboMode.Location = new System.Drawing.Point(168, 128);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(120, 21);
            this.cboMode.TabIndex = 4;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkEmail);
            this.groupBox2.Controls.Add(this.lblSmtp);
            this.groupBox2.Controls.Add(this.txtSmtp);
            this.groupBox2.Controls.Add(this.lblTo);
            this.groupBox2.Controls.Add(this.txtTo);
            this.groupBox2.Controls.Add(this.lblFrom);
            this.groupBox2.Controls.Add(this.txtFrom);
            this.groupBox2.Controls.Add(this.lblSubject);
            this.groupBox2.Controls.Add(this.txtSubject);
            this.groupBox2.Location = new System.Drawing.Point(8, 176);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(300, 160);
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "E-mail";
            // 
            // chkEmail
            // 
            this.chkEmail.Location = new System.Drawing.Point(16, 20);
            this.chkEmail.Name = "chkEmail";
            this.chkEmail.Size = new System.Drawing.Size(200, 24);
            this.chkEmail.TabIndex = 5;
            this.chkEmail.Text = "Send an e-mail on alarm";
            // 
            // lblSmtp
            // 
            this.lblSmtp.Location = new System.Drawing.Point(16, 50);
            this.lblSmtp.Name = "lblSmtp";
            this.lblSmtp.Text = "SMTP server";
            this.lblSmtp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSmtp
            // 
            this.txtSmtp.Location = new System.Drawing.Point(128, 50);
            this.txtSmtp.Name = "txtSmtp";
            this.txtSmtp.Size = new System.Drawing.Size(160, 20);
            this.txtSmtp.TabIndex = 6;
            // 
            // lblTo
            // 
            this.lblTo.Location = new System.Drawing.Point(16, 76);
            this.lblTo.Name = "lblTo";
            this.lblTo.Text = "To";
            this.lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTo
            // 
            this.txtTo.Location = new System.Drawing.Point(128, 76);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(160, 20);
            this.txtTo.TabIndex = 7;
            // 
            // lblFrom
            // 
            this.lblFrom.Location = new System.Drawing.Point(16, 102);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Text = "From";
            this.lblFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFrom
            // 
            this.txtFrom.Location = new System.Drawing.Point(128, 102);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new System.Drawing.Size(160, 20);
            this.txtFrom.TabIndex = 8;
            // 
            // lblSubject
            // 
            this.lblSubject.Location = new System.Drawing.Point(16, 128);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Text = "Subject";
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(128, 128);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(160, 20);
            this.txtSubject.TabIndex = 9;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(232, 344);
            this.button2.Name = "button2";
            this.button2.TabIndex = 11;
            this.button2.Text = "Cancel";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(152, 344);
            this.button1.Name = "button1";
            this.button1.TabIndex = 10;
            this.button1.Text = "Finish";
            // 
            // frmAlarm
            // 
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(316, 376);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAlarm";
            this.Text = "Configure Alarm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spinsn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinbit)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each NumericUpDown throws if it is given a value outside its range: serial 0 to
        /// int.MaxValue, port 0 to 255, bit 0 to 30. portout must be -1 to 2 to index the three
        /// mode items.
        /// </summary>
        public void InitSettings(ALARMSETUP setup)
        {
            chkDio.Checked = setup.doactive;
            spinsn.Value = setup.sn;
            spinport.Value = setup.port;
            spinbit.Value = setup.channel;
            cboMode.SelectedIndex = setup.portout;
            chkEmail.Checked = setup.emailactive;
            txtSmtp.Text = setup.smtp;
            txtTo.Text = setup.to;
            txtFrom.Text = setup.from;
            txtSubject.Text = setup.subject;
        }

        /// <summary>
        /// Builds a fresh ALARMSETUP and leaves the one passed to InitSettings unchanged. Each
        /// spinner's Maximum is at most int.MaxValue, so the int casts fit. portout is -1 if no
        /// mode was ever selected.
        /// </summary>
        public ALARMSETUP GetSetup()
        {
            ALARMSETUP setup = new ALARMSETUP();
            setup.doactive = chkDio.Checked;
            setup.sn = (int)spinsn.Value;
            setup.port = (int)spinport.Value;
            setup.channel = (int)spinbit.Value;
            setup.portout = cboMode.SelectedIndex;
            setup.emailactive = chkEmail.Checked;
            setup.smtp = txtSmtp.Text;
            setup.to = txtTo.Text;
            setup.from = txtFrom.Text;
            setup.subject = txtSubject.Text;
            return setup;
        }
    }
}
