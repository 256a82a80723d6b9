/*
 * Shows a borderless, centred title window that closes itself. The timer is enabled when the form
 * is built, ticks after 1500 ms, and its handler stops it and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// Splash screen shown at start-up; it closes itself after a moment.
    /// </summary>
    public class frmSplash : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Timer timer;
        private System.ComponentModel.IContainer components;

        public frmSplash()
        {
            InitializeComponent();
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
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Temperature Logger";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmSplash
            // 
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Temperature Logger";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The timer is disabled first so that a second tick cannot call Close again.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            timer.Enabled = false;
            Close();
        }
    }
}
