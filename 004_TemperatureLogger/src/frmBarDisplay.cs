using System;
using System.Drawing;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// Bar display: one TempBar for each ambient sensor and each active probe.
    /// </summary>
    public class frmBarDisplay : System.Windows.Forms.Form
    {
        // The ambient bars come first, then the probe bars.
        private TempBar.TempBar[] _bars = new TempBar.TempBar[0];
        private int _numActive = 0;
        private int _numCJC = 0;

        public frmBarDisplay()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmBarDisplay
            // 
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 300);
            this.Name = "frmBarDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 120);
            this.Text = "Temperatures";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmBarDisplay_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The main form shows and hides this window, so closing it only hides it.
        /// </summary>
        private void frmBarDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Lays out the bars, each named beside it, with the bar settings and the unit.
        /// </summary>
        public void Setup(int numActive, int numCJC, string[] probNames, int[] chan, bool autoscale, int max, int min, UNIT unit)
        {
            int i;
            Label name;
            SuspendLayout();
            Controls.Clear();
            foreach (TempBar.TempBar bar in _bars)
            {
                bar.Dispose();
            }
            _numActive = numActive;
            _numCJC = numCJC;
            _bars = new TempBar.TempBar[numCJC + numActive];
            for (i = 0; i < _bars.Length; i++)
            {
                name = new Label();
                name.Location = new Point(8, 8 + i * 36);
                name.Size = new Size(120, 32);
                name.TextAlign = ContentAlignment.MiddleLeft;
                if (i < numCJC)
                {
                    name.Text = "Ambient " + i.ToString();
                }
                else
                {
                    name.Text = probNames[i - numCJC] + " (" + chan[i - numCJC].ToString() + ")";
                }
                _bars[i] = new TempBar.TempBar();
                _bars[i].Location = new Point(132, 8 + i * 36);
                _bars[i].Units = unit.ToString();
                _bars[i].AutoScale = autoscale;
                _bars[i].Max = max;
                _bars[i].Min = min;
                Controls.Add(name);
                Controls.Add(_bars[i]);
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the newest readings on the bars laid out by Setup.
        /// </summary>
        public void Update(float[] temp, int numActive, float[] cjctemp, int numCJC)
        {
            int i;
            for (i = 0; i < numCJC && i < _numCJC; i++)
            {
                _bars[i].Value = cjctemp[i];
            }
            for (i = 0; i < numActive && i < _numActive; i++)
            {
                _bars[_numCJC + i].Value = temp[i];
            }
        }
    }
}
