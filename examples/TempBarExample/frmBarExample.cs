using System;
using System.Windows.Forms;

namespace TempBarExample
{
    /// <summary>
    /// A TempBar whose Value climbs and falls between 0 and 100, blending from the low colour through
    /// the medium to the high one, with the unit shown after the value.
    /// </summary>
    public class frmBarExample : System.Windows.Forms.Form
    {
        private TempBar.TempBar bar;
        private System.Windows.Forms.Timer timer;
        private int _step = 2;

        public frmBarExample()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.bar = new TempBar.TempBar();
            this.timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // bar
            // 
            this.bar.Location = new System.Drawing.Point(12, 12);
            this.bar.Max = 100;
            this.bar.Min = 0;
            this.bar.Name = "bar";
            this.bar.Units = "C";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 100;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmBarExample
            // 
            this.ClientSize = new System.Drawing.Size(360, 56);
            this.Controls.Add(this.bar);
            this.Name = "frmBarExample";
            this.Text = "TempBar example";
            this.ResumeLayout(false);
        }

        [STAThread]
        private static void Main()
        {
            Application.Run(new frmBarExample());
        }

        /// <summary>
        /// Moves Value one step, turning back at 0 and 100.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if (bar.Value + _step > 100 || bar.Value + _step < 0)
            {
                _step = -_step;
            }
            bar.Value += _step;
        }
    }
}
