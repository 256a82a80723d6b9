/*
 * Shows a fixed-size About dialog with the program name; the OK button and the Enter key both
 * close it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// About box: the program's name and an OK button.
    /// </summary>
    public class frmAbout : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Button button1;

        public frmAbout()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(8, 16);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(264, 40);
            this.lblName.Text = "Temperature Logger";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(104, 64);
            this.button1.Name = "button1";
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            // 
            // frmAbout
            // 
            this.AcceptButton = this.button1;
            this.ClientSize = new System.Drawing.Size(280, 100);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Temperature Logger";
            this.ResumeLayout(false);
        }
    }
}
