/*
 * Shows a two-channel live chart docked at the top and a one-channel X-Y plot filling the rest of
 * the window. A 50 ms timer feeds the live chart one value per channel at each tick, in Scope mode
 * over a window 200 samples wide. The plot is filled once, when the form is first shown, and the
 * File menu passes straight to the live chart's Save, Print and PrintPreview.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EagleChart;

namespace EagleChartExample
{
	/// <summary>
	/// A live chart fed one sample at a time and an X-Y plot. Left-drag zooms, a drag up and to the
	/// left unzooms, right-drag pans; the File menu saves and prints the live chart.
	/// </summary>
	public class frmChartExample : System.Windows.Forms.Form
	{
		private EagleChart.Chart live;
		private EagleChart.Chart plot;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFileSave;
		private System.Windows.Forms.MenuItem mnuFilePrint;
		private System.Windows.Forms.MenuItem mnuFilePreview;
		private System.Windows.Forms.Timer timer;
		private int _tick=0;

		public frmChartExample()
		{
			InitializeComponent();
			// Comes after InitializeComponent, which creates live; one colour per channel, so
			// channel 0 draws red and channel 1 blue.
			live.SetColor(new Color[] {Color.Red, Color.Blue});
		}

		private void InitializeComponent()
		{
			this.live = new EagleChart.Chart(2);
			this.plot = new EagleChart.Chart(1);
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuFileSave = new System.Windows.Forms.MenuItem();
			this.mnuFilePrint = new System.Windows.Forms.MenuItem();
			this.mnuFilePreview = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// live
			// 
			this.live.Caption = "Live";
			this.live.ChartWidth = 200;
			this.live.Dock = System.Windows.Forms.DockStyle.Top;
			this.live.Height = 300;
			this.live.Mode = EagleChart.MODE.Scope;
			this.live.Name = "live";
			// 
			// plot
			// 
			this.plot.AutoScaleWidth = true;
			this.plot.Caption = "X-Y plot";
			this.plot.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plot.Name = "plot";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuFile});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuFileSave,
			this.mnuFilePrint,
			this.mnuFilePreview});
			this.mnuFile.Text = "&File";
			// 
			// mnuFileSave
			// 
			this.mnuFileSave.Index = 0;
			this.mnuFileSave.Text = "&Save";
			this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
			// 
			// mnuFilePrint
			// 
			this.mnuFilePrint.Index = 1;
			this.mnuFilePrint.Text = "&Print";
			this.mnuFilePrint.Click += new System.EventHandler(this.mnuFilePrint_Click);
			// 
			// mnuFilePreview
			// 
			this.mnuFilePreview.Index = 2;
			this.mnuFilePreview.Text = "Print pre&view";
			this.mnuFilePreview.Click += new System.EventHandler(this.mnuFilePreview_Click);
			// 
			// timer
			// 
			this.timer.Enabled = true;
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// frmChartExample
			// 
			this.ClientSize = new System.Drawing.Size(600, 600);
			this.Controls.Add(this.plot);
			this.Controls.Add(this.live);
			this.Menu = this.mainMenu1;
			this.Name = "frmChartExample";
			this.Text = "EagleChart example";
			this.Shown += new System.EventHandler(this.frmChartExample_Shown);
			this.ResumeLayout(false);
		}

		[STAThread]
		private static void Main()
		{
			Application.Run(new frmChartExample());
		}

		private void mnuFileSave_Click(object sender, System.EventArgs e)
		{
			live.Save();
		}

		private void mnuFilePrint_Click(object sender, System.EventArgs e)
		{
			live.Print();
		}

		private void mnuFilePreview_Click(object sender, System.EventArgs e)
		{
			live.PrintPreview();
		}

		/// <summary>
		/// Adds one sample for each of the two live channels.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			_tick++;
			// Channel 0 swings 50±40 and channel 1 50±20, inside the default 0..100; at _tick 1
			// they are about 53.99 and 69.80.
			live.AddData(new float[] {50+40*(float)Math.Sin(_tick/10.0), 50+20*(float)Math.Cos(_tick/7.0)});
		}

		/// <summary>
		/// Plots 100 points of a sine wave over X 0..990.
		/// </summary>
		private void frmChartExample_Shown(object sender, System.EventArgs e)
		{
			double[] x=new double[100];
			double[] y=new double[100];
			for(int i=0;i<100;i++)
			{
				x[i]=i*10;
				y[i]=50+45*Math.Sin(i/8.0);
			}
			// X runs 0 to 990 in steps of 10, Y from 5 to 95, and 100 is the number of points.
			plot.AddData(y, x, 100);
		}
	}
}
