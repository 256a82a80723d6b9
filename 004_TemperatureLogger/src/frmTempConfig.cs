/*
 * Edits the probe channels, scan interval and unit in a dialog. InitChannels builds one row of
 * controls per probe inside a scrolling panel and works on a clone of the channel array.
 * GetChannels writes the controls back into that clone and hands it out. InitChannels must run
 * before GetChannels, which reads the per-row arrays InitChannels creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TemperatureLogger
{
    /// <summary>
    /// Configure Channels: one row of settings for each probe, the scan interval and the unit.
    /// </summary>
    public class frmTempConfig : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.NumericUpDown spininterval;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.ComboBox cboUnit;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        // One control of each kind for each probe row.
        private CheckBox[] chkActive;
        private TextBox[] txtProb;
        private ComboBox[] cboType;
        private ComboBox[] cboColor;
        private NumericUpDown[] spinAlarm;
        private CheckBox[] chkAlarm;
        private ComboBox[] cboCondition;
        private CHANNEL[] _channels;

        public frmTempConfig()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblHeader = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInterval = new System.Windows.Forms.Label();
            this.spininterval = new System.Windows.Forms.NumericUpDown();
            this.lblUnit = new System.Windows.Forms.Label();
            this.cboUnit = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.spininterval)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Location = new System.Drawing.Point(12, 8);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(520, 16);
            this.lblHeader.Text = "Active        Name                          Type                   Colour                            Alarm            On   When";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(8, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(556, 360);
            this.panel1.TabIndex = 0;
            // 
            // lblInterval
            // 
            this.lblInterval.Location = new System.Drawing.Point(8, 400);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(160, 20);
            this.lblInterval.Text = "Scan Interval (x 0.1 s)";
            this.lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // spininterval
            // 
            this.spininterval.Location = new System.Drawing.Point(168, 400);
            this.spininterval.Maximum = new decimal(new int[] { 36000, 0, 0, 0 });
            this.spininterval.Name = "spininterval";
            this.spininterval.TabIndex = 1;
            // 
            // lblUnit
            // 
            this.lblUnit.Location = new System.Drawing.Point(8, 428);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(160, 20);
            this.lblUnit.Text = "Unit";
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboUnit
            // 
            this.cboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnit.Items.AddRange(Enum.GetNames(typeof(UNIT)));
            this.cboUnit.Location = new System.Drawing.Point(168, 428);
            this.cboUnit.Name = "cboUnit";
            this.cboUnit.Size = new System.Drawing.Size(60, 21);
            this.cboUnit.TabIndex = 2;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(488, 428);
            this.button2.Name = "button2";
            this.button2.TabIndex = 4;
            this.button2.Text = "Cancel";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(408, 428);
            this.button1.Name = "button1";
            this.button1.TabIndex = 3;
            this.button1.Text = "Finish";
            // 
            // frmTempConfig
            // 
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(572, 460);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblInterval);
            this.Controls.Add(this.spininterval);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.cboUnit);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTempConfig";
            this.Text = "Configure Channels";
            ((System.ComponentModel.ISupportInitialize)(this.spininterval)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds one row for each of the numchan probes. Colours are offered by name, since the
        /// setup file stores a colour by its name.
        /// </summary>
        public void InitChannels(CHANNEL[] channels, int numchan, long scaninterval, UNIT unit)
        {
            int i, y;
            // Only the array is cloned. GetChannels edits this clone and returns it in place of
            // the caller's array.
            _channels = (CHANNEL[])channels.Clone();
            // Each array holds numchan controls, so channels must have at least numchan entries.
            chkActive = new CheckBox[numchan];
            txtProb = new TextBox[numchan];
            cboType = new ComboBox[numchan];
            cboColor = new ComboBox[numchan];
            spinAlarm = new NumericUpDown[numchan];
            chkAlarm = new CheckBox[numchan];
            cboCondition = new ComboBox[numchan];
            // Offers only the non-system known colours, leaving out theme colours such as Control
            // and WindowText.
            System.Collections.Generic.List<string> colors = new System.Collections.Generic.List<string>();
            foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
            {
                if (!Color.FromKnownColor(k).IsSystemColor)
                {
                    colors.Add(k.ToString());
                }
            }
            panel1.SuspendLayout();
            for (i = 0; i < numchan; i++)
            {
                // Rows are 26 pixels apart starting at y = 4, so row 2 sits at y = 56. The panel
                // scrolls once the rows outgrow it.
                y = 4 + i * 26;
                chkActive[i] = new CheckBox();
                chkActive[i].Location = new Point(4, y);
                chkActive[i].Size = new Size(48, 20);
                chkActive[i].Text = i.ToString();
                chkActive[i].Checked = channels[i].active;
                txtProb[i] = new TextBox();
                txtProb[i].Location = new Point(56, y);
                txtProb[i].Size = new Size(110, 20);
                txtProb[i].Text = channels[i].prob;
                cboType[i] = new ComboBox();
                cboType[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboType[i].Location = new Point(172, y);
                cboType[i].Size = new Size(72, 21);
                cboType[i].Items.AddRange(Enum.GetNames(typeof(PROBS)));
                // The stored enum value is used as an index into the names added just before. This
                // matches only when the enum values run 0, 1, 2 in order, because Enum.GetNames
                // lists names by value.
                cboType[i].SelectedIndex = (int)channels[i].probtype;
                cboColor[i] = new ComboBox();
                cboColor[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboColor[i].Location = new Point(250, y);
                cboColor[i].Size = new Size(120, 21);
                cboColor[i].Items.AddRange(colors.ToArray());
                // IndexOf returns -1 for a colour whose name is not listed, such as a system
                // colour. Setting SelectedIndex to -1 leaves the box empty.
                cboColor[i].SelectedIndex = cboColor[i].Items.IndexOf(channels[i].color.Name);
                spinAlarm[i] = new NumericUpDown();
                spinAlarm[i].Location = new Point(376, y);
                spinAlarm[i].Size = new Size(64, 20);
                // The range is set before Value, because with the default range of 0 to 100 an
                // alarm of 150 or -5 would throw.
                spinAlarm[i].Minimum = -1000;
                spinAlarm[i].Maximum = 10000;
                spinAlarm[i].Value = channels[i].alarm;
                chkAlarm[i] = new CheckBox();
                chkAlarm[i].Location = new Point(448, y);
                chkAlarm[i].Size = new Size(20, 20);
                chkAlarm[i].Checked = channels[i].alarmactive;
                cboCondition[i] = new ComboBox();
                cboCondition[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboCondition[i].Location = new Point(472, y);
                cboCondition[i].Size = new Size(60, 21);
                cboCondition[i].Items.AddRange(Enum.GetNames(typeof(ALARM)));
                cboCondition[i].SelectedIndex = (int)channels[i].alarmcondition;
                panel1.Controls.AddRange(new Control[] { chkActive[i], txtProb[i], cboType[i], cboColor[i], spinAlarm[i], chkAlarm[i], cboCondition[i] });
            }
            panel1.ResumeLayout(false);
            // scaninterval must be 0 to 36000 tenths of a second (up to one hour), or this
            // assignment throws.
            spininterval.Value = scaninterval;
            cboUnit.SelectedIndex = (int)unit;
        }

        /// <summary>
        /// Hands back the edited channels; a probe with no colour chosen keeps its colour.
        /// </summary>
        public void GetChannels(ref CHANNEL[] channels, ref long scaninterval, ref UNIT unit)
        {
            // Uses the rows built by InitChannels. Before that call, chkActive is null.
            for (int i = 0; i < chkActive.Length; i++)
            {
                _channels[i].active = chkActive[i].Checked;
                _channels[i].prob = txtProb[i].Text;
                _channels[i].probtype = (PROBS)cboType[i].SelectedIndex;
                if (cboColor[i].SelectedIndex >= 0)
                {
                    _channels[i].color = Color.FromName((string)cboColor[i].SelectedItem);
                }
                _channels[i].alarm = (int)spinAlarm[i].Value;
                _channels[i].alarmactive = chkAlarm[i].Checked;
                _channels[i].alarmcondition = (ALARM)cboCondition[i].SelectedIndex;
            }
            // The caller's reference is replaced by the edited clone.
            channels = _channels;
            scaninterval = (long)spininterval.Value;
            unit = (UNIT)cboUnit.SelectedIndex;
        }
    }
}
