using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A TempBar whose Value climbs and falls between 0 and 100, blending from the low colour through
/// the medium to the high one, with the unit shown after the value.
/// </summary>
class Program
{
    [STAThread]
    static void Main()
    {
        var form = new Form { Text = "TempBar example", ClientSize = new Size(360, 56) };
        var bar = new TempBar.TempBar { Location = new Point(12, 12), Units = "C", Max = 100, Min = 0 };
        form.Controls.Add(bar);
        int step = 2;
        var timer = new Timer { Interval = 100, Enabled = true };
        timer.Tick += (s, e) =>
        {
            if (bar.Value + step > 100 || bar.Value + step < 0) step = -step;
            bar.Value += step;
        };
        Application.Run(form);
    }
}
