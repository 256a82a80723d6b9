/*
 * A modal dialog for editing the chart display settings. The caller loads the values with
 * InitSetup, shows the form, and reads them back with GetSetup when the dialog result is OK.
 * Finish returns OK and Cancel returns Cancel. Ticking Auto Scale disables the maximum and minimum
 * spinners.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EDRE;
using FileCSV;
using TempBar;
using EagleChart;
using EDRE.ESERIES;
using System.Timers;

namespace TemperatureLogger
{
	/// <summary>
    /// Configure Chart
	/// </summary>
	public class frmChartConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.NumericUpDown spinmin;
		private System.Windows.Forms.NumericUpDown spinmax;
		private System.Windows.Forms.Label lblMin;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown spinwidth;

        private System.ComponentModel.Container components;

        public frmChartConfig()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmChartConfig));
            groupBox1 = new GroupBox();
            spinwidth = new NumericUpDown();
            label1 = new Label();
            spinmin = new NumericUpDown();
            spinmax = new NumericUpDown();
            lblMin = new Label();
            lblMax = new Label();
            checkBox1 = new CheckBox();
            button2 = new Button();
            button1 = new Button();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinwidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinmax)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this.spinwidth);
            groupBox1.Controls.Add(this.label1);
            groupBox1.Controls.Add(this.spinmin);
            groupBox1.Controls.Add(this.spinmax);
            groupBox1.Controls.Add(this.lblMin);
            groupBox1.Controls.Add(this.lblMax);
            groupBox1.Controls.Add(this.checkBox1);
            groupBox1.Location = new Point(8, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(300, 144);
            groupBox1.TabIndex = 5;
            groupBox1.TabStop = false;

            spinwidth.Location = new Point(168, 104);
            this.spinwidth.Maximum = new decimal(new int[] {
																		3000,
																		0,
																		0,
																		0});
            this.spinwidth.Minimum = new decimal(new int[] {
																		10,
																		0,
																		0,
																		0});
            spinwidth.Name = "spinwidth";
            spinwidth.TabIndex = 6;
            this.spinwidth.Value = new decimal(new int[] {
																		50,
																		0,
																		0,
																		0});

            label1.Location = new Point(16, 104);
            label1.Name = "label1";
            label1.TabIndex = 5;
            label1.Text = "Chart Width";
            label1.TextAlign = ContentAlignment.MiddleLeft;

            spinmin.Location = new Point(168, 73);
            this.spinmin.Maximum = new decimal(new int[] {
																		1500,
																		0,
																		0,
																		0});
            this.spinmin.Minimum = new decimal(new int[] {
																		200,
																		0,
																		0,
																		-2147483648});
            spinmin.Name = "spinmin";
            spinmin.TabIndex = 4;
           
            spinmax.Location = new Point(168, 48);
            this.spinmax.Maximum = new decimal(new int[] {
																		2500,
																		0,
																		0,
																		0});
            this.spinmax.Minimum = new decimal(new int[] {
																		50,
																		0,
																		0,
																		0});
            spinmax.Name = "spinmax";
            spinmax.TabIndex = 3;
            this.spinmax.Value = new decimal(new int[] {
																		100,
																		0,
																		0,
																		0});

            lblMin.Location = new Point(16, 72);
            lblMin.Name = "lblMin";
            lblMin.TabIndex = 2;
            lblMin.Text = "Minimum";
            lblMin.TextAlign = ContentAlignment.MiddleLeft;

            lblMax.Location = new Point(16, 47);
            lblMax.Name = "lblMax";
            lblMax.TabIndex = 1;
            lblMax.Text = "Maximum";
            lblMax.TextAlign = ContentAlignment.MiddleLeft;

            checkBox1.CheckAlign = ContentAlignment.MiddleRight;
            checkBox1.Location = new Point(16, 16);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(168, 24);
            checkBox1.TabIndex = 0;
            checkBox1.Text = "Auto Scale";
            checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);

            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new Point(232, 160);
            button2.Name = "button2";
            button2.TabIndex = 4;
            button2.Text = "Cancel";

            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(152, 160);
            button1.Name = "button1";
            button1.TabIndex = 3;
            button1.Text = "Finish";

            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(312, 190);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmChartConfig";
            this.Text = "Configure Chart Display";
            groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spinwidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinmax)).EndInit();
            this.ResumeLayout(false);
        }

        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // With autoscale on, the chart picks its own range, so the fixed limits are not
            // editable.
            spinmax.Enabled = (!checkBox1.Checked);
            spinmin.Enabled = (!checkBox1.Checked);
        }

		public void InitSetup(bool act,int max,int min,int width)
        {
			// Each value must lie in its spinner's range (maximum 50 to 2500, minimum -200 to
			// 1500, width 10 to 3000), or NumericUpDown throws ArgumentOutOfRangeException.
			spinmax.Value = max;
			spinmin.Value = min;
			spinwidth.Value = width;
			// When this changes the value, it raises CheckedChanged, which enables or disables the
			// spinners.
			checkBox1.Checked = act;

        }

		public void GetSetup(ref bool act,ref int max,ref int min,ref int width)
        {
			max = (int)spinmax.Value;
            min = (int)spinmin.Value;
			width = (int)spinwidth.Value;
			act = checkBox1.Checked;
        }

	}
}
