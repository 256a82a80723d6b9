using System;
using System.Drawing;
using System.Windows.Forms;
using EagleChart;

namespace TemperatureLogger
{
    /// <summary>
    /// Chart display: one chart channel for each active probe.
    /// </summary>
    public class frmChartDisplay : System.Windows.Forms.Form
    {
        private Chart _chart;

        public frmChartDisplay()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmChartDisplay
            // 
            this.ClientSize = new System.Drawing.Size(560, 320);
            this.Name = "frmChartDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(490, 120);
            this.Text = "Temperature Chart";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmChartDisplay_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The main form shows and hides this window, so closing it only hides it.
        /// </summary>
        private void frmChartDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// Replaces the chart with one for the active probes, in their colours, with the chart
        /// settings. Scope mode starts again from the left once the width is full, so new
        /// readings keep showing through a long run.
        /// </summary>
        public void Setup(int numActive, int numCJC, string[] probNames, int[] chan, Color[] color, bool autoscale, int max, int min, UNIT unit, int width)
        {
            if (_chart != null)
            {
                Controls.Remove(_chart);
                _chart.Dispose();
            }
            _chart = new Chart(numActive);
            _chart.Dock = DockStyle.Fill;
            _chart.Caption = "Temperature";
            _chart.YCaption = "°" + unit.ToString();
            _chart.Mode = MODE.Scope;
            _chart.SetColor(color);
            _chart.AutoScale = autoscale;
            _chart.Max = max;
            _chart.Min = min;
            _chart.ChartWidth = width;
            Controls.Add(_chart);
        }

        /// <summary>
        /// Adds one reading for each chart channel.
        /// </summary>
        public void Update(float[] temp, int numActive)
        {
            if (_chart != null)
            {
                _chart.AddData(temp);
            }
        }
    }
}
