using System;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// Configure Bar: the chart dialog without the width, which bars do not have.
    /// </summary>
    public class frmBarConfig : frmChartConfig
    {
        public frmBarConfig()
        {
            Controls.Find("spinwidth", true)[0].Visible = false;
            Controls.Find("label1", true)[0].Visible = false;
            this.Text = "Configure Bar Display";
        }

        public void InitSetup(bool act, int max, int min)
        {
            InitSetup(act, max, min, 50);
        }

        public void GetSetup(ref bool act, ref int max, ref int min)
        {
            int width = 0;
            GetSetup(ref act, ref max, ref min, ref width);
        }
    }
}
