using System;
using System.Drawing;
using System.Windows.Forms;
using EagleChart;

/// <summary>
/// A live chart fed one sample at a time and an X-Y plot. Left-drag zooms, a drag up and to the
/// left unzooms, right-drag pans; the File menu saves and prints the live chart.
/// </summary>
class Program
{
    [STAThread]
    static void Main()
    {
        var form = new Form { Text = "EagleChart example", ClientSize = new Size(600, 600) };
        var live = new Chart(2) { Caption = "Live", Mode = MODE.Scope, ChartWidth = 200, Dock = DockStyle.Top, Height = 300 };
        live.SetColor(new[] { Color.Red, Color.Blue });
        var plot = new Chart(1) { Caption = "X-Y plot", AutoScaleWidth = true, Dock = DockStyle.Fill };
        form.Controls.Add(plot);
        form.Controls.Add(live);
        form.Menu = new MainMenu(new[] { new MenuItem("&File", new[] {
            new MenuItem("&Save", (s, e) => live.Save()),
            new MenuItem("&Print", (s, e) => live.Print()),
            new MenuItem("Print pre&view", (s, e) => live.PrintPreview()) }) });

        int n = 0;
        var timer = new Timer { Interval = 50, Enabled = true };
        timer.Tick += (s, e) =>
        {
            n++;
            live.AddData(new float[] { 50 + 40 * (float)Math.Sin(n / 10.0), 50 + 20 * (float)Math.Cos(n / 7.0) });
        };
        form.Shown += (s, e) =>
        {
            var x = new double[100];
            var y = new double[100];
            for (int i = 0; i < 100; i++) { x[i] = i * 10; y[i] = 50 + 45 * Math.Sin(i / 8.0); }
            plot.AddData(y, x, 100);
        };
        Application.Run(form);
    }
}
