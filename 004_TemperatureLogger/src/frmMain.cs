/*
 * Runs a Windows Forms temperature logger for one data-acquisition board reached through the EDRE
 * API. On load it shows a splash, picks a board that reports temperature channels, and sizes the
 * thermocouple and cold-junction channel sets. It then applies an optional XML configuration and
 * shows the bar and chart windows. A form timer drives ReadChannels, which turns raw readings into
 * degrees, appends them to a CSV file while recording, latches alarms that drive a digital output
 * or send mail, and pushes the values to the displays. The _setup object is the shared state that
 * the toolbar, menus, dialogs and the XML reader and writer all read or change. ConfigureDisplay
 * must run after any status or display flag changes so that buttons, menus and windows follow.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using FileCSV;

using System.Xml;
using EDRE;

namespace TemperatureLogger
{
	public class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Shared state for the whole form: run status, per-channel settings, scan interval, units,
        /// and the bar and chart display options. All of it is saved to and loaded from the
        /// configuration XML.
        /// </summary>
        private SETUP _setup = new SETUP(false);
        /// <summary>
        /// Alarm output settings. DoAlarm and ResetAlarm read them, the alarm dialog replaces them
        /// as a whole, and Readxml fills them field by field.
        /// </summary>
        private ALARMSETUP _alarmsetup;
        private frmAlarm _alarmConfig;
        private frmTempConfig _tempConfig;
        private frmBarConfig _barConfig;
        private frmChartConfig _chartConfig;
        private frmSplash _splash;
        private frmAbout _about;
        /// <summary>
        /// The bar and chart windows live as long as the form and are only shown or hidden, never
        /// recreated, so Dispose releases them explicitly.
        /// </summary>
        private frmBarDisplay _barDisplay = new frmBarDisplay();
        private frmChartDisplay _chartDisplay = new frmChartDisplay();
        /// <summary>
        /// CSV writer whose FileName is set when a data file is created or chosen; each recorded
        /// scan appends a row to it.
        /// </summary>
        private FileCSV.WriteFile _datafile = new WriteFile();
        /// <summary>
        /// Path of the configuration XML. It is null until given on the command line or picked in a
        /// file dialog, and Save falls back to Save As while it is null.
        /// </summary>
        private string _configfilename;
        private string _datafilename = "";
        /// <summary>
        /// Becomes true only after a data file dialog returns OK and false after one is cancelled;
        /// recording refuses to start while it is false.
        /// </summary>
        private bool _haveDatafilename = false;
        /// <summary>
        /// Alarm latch, set by DoAlarm and cleared by ResetAlarm, so outputs and mail fire once per
        /// alarm episode rather than on every scan that is out of limits.
        /// </summary>
        private bool _alarmon = false;
        private string _alarmmessage = "";
        /// <summary>
        /// Timer ticks left before the next scan. Zero means the next tick reads the channels at
        /// once.
        /// </summary>
        private long _Timercount = 0;
        /// <summary>
        /// Board's total A/D channel count minus its temperature channel count, added to a
        /// temperature channel index to get the A/D channel to read. With 40 channels of which 32
        /// are temperature, the offset is 8 and temperature channel 0 is read on A/D channel 8.
        /// </summary>
        private int _TempOffset;
        private int _NumActiveChan;
        /// <summary>
        /// Temperature channel count, rounded down to a whole multiple of eight at load time; every
        /// per-channel loop runs up to this bound.
        /// </summary>
        private int _NumTempChan = 0;
        private int _NumCJCChan = 0;
        private int _SerialNumber = 0;
        /// <summary>
        /// A/D channel numbers of the cold-junction sensors. Four slots are enough for 32
        /// temperature channels at one sensor per eight.
        /// </summary>
        private int []_CJCChan = new int[4];
        /// <summary>
        /// These three arrays are packed by active position, not by physical channel: entry k
        /// describes the k-th active channel, and _chan[k] holds its physical index.
        /// UpdateActiveChan rebuilds all three together.
        /// </summary>
        private string[] _probNames = new string [32];
        private Color[] _color = new Color[32];
        private int[] _chan = new int[32];
      
		#region Main
        /// <summary>
        /// An optional first command-line argument is taken as a configuration file path. The form
        /// stores it and loads it during form load, once a board has been found.
        /// </summary>
        [STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.DoEvents();
			if (args.Length >= 1)
				Application.Run(new frmMain(args[0]));
			else
				Application.Run(new frmMain());
		}
		
		public frmMain()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Only the path is stored here. Reading waits for LoadSetup, after the board's channel
        /// counts are known and the channel settings have been reset, so the file's values land on
        /// top of the defaults.
        /// </summary>
        public frmMain(string filename)
        {
            InitializeComponent();
            _configfilename = filename;
        }

		#endregion
		
		#region dispose
		
        protected override void Dispose(bool disposing)
        {
            // The bar and chart forms are plain fields and not part of components, so they would
            // stay undisposed without these two explicit calls.
            if (disposing)
            {
                _barDisplay.Dispose();
                _chartDisplay.Dispose();
                if (this.components != null) {
                    this.components.Dispose();
                }
            }
			base.Dispose(disposing);
		}
		#endregion
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
        private System.Windows.Forms.MenuItem mnuFileDataFile;
        private System.Windows.Forms.MenuItem mnuFileAdd;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem mnuFileLoad;
		private System.Windows.Forms.MenuItem mnuFileSave;
        private System.Windows.Forms.MenuItem mnuFileSaveAs;
        private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuFileExit;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuEditConfig;
		private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem mnuEditBar;
        private System.Windows.Forms.MenuItem mnuEditChart;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mnuEditAlarm;
		private System.Windows.Forms.MenuItem mnuView;
        private System.Windows.Forms.MenuItem mnuViewBars;
        private System.Windows.Forms.MenuItem mnuViewChart;
		private System.Windows.Forms.MenuItem mnuAbout;
        private System.Windows.Forms.MenuItem mnuHelp;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton Start;
        private System.Windows.Forms.ToolBarButton Stop;
        private System.Windows.Forms.ToolBarButton Pause;
        private System.Windows.Forms.ToolBarButton space;
        private System.Windows.Forms.ToolBarButton record;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Timer timer;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Designer-built layout. The Edit and View menus and the Start, Stop and Pause buttons
		/// start disabled and are enabled only after a board is found, through LoadSetup and
		/// ConfigureDisplay. toolBar1_ButtonClick switches on button position, so the order Start,
		/// Stop, Pause, separator, Record must stay as added here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuFileDataFile = new System.Windows.Forms.MenuItem();
            this.mnuFileAdd = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuFileLoad = new System.Windows.Forms.MenuItem();
            this.mnuFileSave = new System.Windows.Forms.MenuItem();
            this.mnuFileSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnuFileExit = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuEditConfig = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mnuEditBar = new System.Windows.Forms.MenuItem();
            this.mnuEditChart = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuEditAlarm = new System.Windows.Forms.MenuItem();
            this.mnuView = new System.Windows.Forms.MenuItem();
            this.mnuViewBars = new System.Windows.Forms.MenuItem();
            this.mnuViewChart = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.Start = new System.Windows.Forms.ToolBarButton();
            this.Stop = new System.Windows.Forms.ToolBarButton();
            this.Pause = new System.Windows.Forms.ToolBarButton();
            this.space = new System.Windows.Forms.ToolBarButton();
            this.record = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuAbout,
            this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFileDataFile,
            this.mnuFileAdd,
            this.menuItem5,
            this.mnuFileLoad,
            this.mnuFileSave,
            this.mnuFileSaveAs,
            this.menuItem4,
            this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// 
            // mnuFileDataFile
            // 
            this.mnuFileDataFile.Index = 0;
            this.mnuFileDataFile.Text = "&New data file";
            this.mnuFileDataFile.Click += new System.EventHandler(this.mnuFileDataFile_Click);
            // 
            // mnuFileAdd
            // 
            this.mnuFileAdd.Index = 1;
            this.mnuFileAdd.Text = "A&dd to data file";
            this.mnuFileAdd.Click += new System.EventHandler(this.mnuFileAdd_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "-";
            // 
            // mnuFileLoad
            // 
            this.mnuFileLoad.Index = 3;
            this.mnuFileLoad.Text = "&Load Config";
            this.mnuFileLoad.Click += new System.EventHandler(this.mnuFileLoad_Click);
            // 
            // mnuFileSave
            // 
            this.mnuFileSave.Index = 4;
            this.mnuFileSave.Text = "&Save Config";
            this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
            // 
            // mnuFileSaveAs
            // 
            this.mnuFileSaveAs.Index = 5;
            this.mnuFileSaveAs.Text = "Save Config &As";
            this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 6;
            this.menuItem4.Text = "-";
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Index = 7;
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Enabled = false;
            this.mnuEdit.Index = 1;
            this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuEditConfig,
            this.menuItem6,
            this.mnuEditBar,
            this.mnuEditChart,
            this.menuItem1,
            this.mnuEditAlarm});
			this.mnuEdit.Text = "&Edit";
			// 
			// mnuEditConfig
			// 
			this.mnuEditConfig.Index = 0;
			this.mnuEditConfig.Text = "&Configure Channels";
			this.mnuEditConfig.Click += new System.EventHandler(this.mnuEditConfig_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// mnuEditBar
			// 
			this.mnuEditBar.Index = 2;
			this.mnuEditBar.Text = "&Bar Display";
			this.mnuEditBar.Click += new System.EventHandler(this.mnuEditBar_Click);
			// 
            // mnuEditChart
            // 
            this.mnuEditChart.Index = 3;
            this.mnuEditChart.Text = "C&hart Display";
            this.mnuEditChart.Click += new System.EventHandler(this.mnuEditChart_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 4;
            this.menuItem1.Text = "-";
            // 
            // mnuEditAlarm
            // 
            this.mnuEditAlarm.Index = 5;
            this.mnuEditAlarm.Text = "&Alarm";
            this.mnuEditAlarm.Click += new System.EventHandler(this.mnuEditAlarm_Click);
            // 
			// mnuView
			// 
			this.mnuView.Enabled = false;
			this.mnuView.Index = 2;
			this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuViewBars,
            this.mnuViewChart});
			this.mnuView.Text = "&View";
			// 
            // mnuViewBars
            // 
            this.mnuViewBars.Checked = true;
            this.mnuViewBars.Index = 0;
            this.mnuViewBars.Text = "&Bars";
            this.mnuViewBars.Click += new System.EventHandler(this.mnuViewBars_Click);
            // 
            // mnuViewChart
            // 
            this.mnuViewChart.Checked = true;
            this.mnuViewChart.Index = 1;
            this.mnuViewChart.Text = "&Chart";
            this.mnuViewChart.Click += new System.EventHandler(this.mnuViewChart_Click);
            // 
			// mnuAbout
			// 
			this.mnuAbout.Index = 3;
			this.mnuAbout.Text = "&About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
            // mnuHelp
            // 
            this.mnuHelp.Index = 4;
            this.mnuHelp.Text = "&Help";
            this.mnuHelp.Click += new System.EventHandler(this.mnuHelp_Click);
            // 
			// toolBar1
			// 
			this.toolBar1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.Start,
            this.Stop,
            this.Pause,
            this.space,
            this.record});
			this.toolBar1.ButtonSize = new System.Drawing.Size(46, 36);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(298, 46);
			this.toolBar1.TabIndex = 1;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
            // Start
            // 
            this.Start.Enabled = false;
            this.Start.ImageIndex = 5;
			this.Start.Name = "Start";
            this.Start.Text = "Start";
            this.Start.ToolTipText = "Start";
			// 
            // Stop
            // 
            this.Stop.Enabled = false;
            this.Stop.ImageIndex = 6;
            this.Stop.Name = "Stop";
			this.Stop.Text = "Stop";
			this.Stop.ToolTipText = "Stop";
			// 
            // Pause
            // 
            this.Pause.Enabled = false;
            this.Pause.ImageIndex = 4;
            this.Pause.Name = "Pause";
            this.Pause.Text = "Pause";
            this.Pause.ToolTipText = "Pause";
			// 
			// space
			// 
			this.space.Name = "space";
			this.space.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// record
			// 
            this.record.ImageIndex = 3;
			this.record.Name = "record";
			this.record.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.record.Text = "Record";
			this.record.ToolTipText = "Save data to disk";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 17);
			this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(298, 26);
			this.statusBar1.TabIndex = 2;
			// 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(298, 72);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.statusBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Temperature Logger";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Setup
		
		/// <summary>
		/// Finds a board with temperature channels, derives channel counts from it, then loads the
		/// setup and configures the displays. If no usable board is found, only a message box is
		/// shown and the Edit and View menus stay disabled.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			int ret;
			int i,j,serialno;
            EDREApi eapi = new EDREApi();
            j = 0;

            _splash = new frmSplash();
            // The splash is modal, so detection only starts once it has closed.
            _splash.ShowDialog();
            _splash.Dispose();

			// The result is used as the device count and the loop bound; zero or a negative value
			// goes straight to the "NO devices found" message.
			ret = API.EDRE_Query(0, QUERY.APINUMDEV, 0);
			if (ret > 0)
			{
				// j counts the boards that report temperature channels, and _SerialNumber is left
				// at the last one found. When exactly one qualifies, that board is used without
				// asking.
				for (i = 0; i < ret; i++) 
				{
					serialno = API.EDRE_Query(0, QUERY.BRDSERIALNO, i);
					if (API.EDRE_Query(serialno, QUERY.ADNUMTMP, 0) > 0) 
					{
						_SerialNumber = serialno;
						j++;
					}
				}
				// With two or more candidates the user picks one from the API's selection dialog.
				// j is then forced to 1 or 0 depending on whether the chosen board reports
				// temperature channels, so the two branches below stay exclusive.
				if (j>1) 
				{
					eapi.SelectDialog();
					_SerialNumber = eapi.SerialNumber;
					if (API.EDRE_Query(_SerialNumber, QUERY.ADNUMTMP, 0) > 0)
					{
						j = 1;
					}
					else 
					{
						j = 0;
					}
				}

				if (j==0)
				{
					MessageBox.Show(this, "NO devices with temperature channels found.", "Please Note", MessageBoxButtons.OK);
				}

				if (j==1) 
				{
					_NumTempChan = API.EDRE_Query(_SerialNumber, QUERY.ADNUMTMP, 0);
					// The offset is taken from the unrounded temperature count, before the
					// rounding on the next line.
					_TempOffset = API.EDRE_Query(_SerialNumber,QUERY.ADNUMCHAN, 0)-_NumTempChan;

					// Integer division rounds down to whole groups of eight. For example 20
					// becomes 16, and 7 becomes 0, after which LoadSetup disables Edit and View.
					_NumTempChan = (_NumTempChan/8)*8;
					// USB, wireless, serial and Ethernet boards get one cold-junction sensor per
					// eight channels, so 16 channels give 2. Any other bus type shares a single
					// sensor across all channels. ReadChannels chooses the compensation reading on
					// the same basis.
					if(API.EDRE_Query(_SerialNumber, QUERY.BRDBUSTYPE, 0) == BOARDTYPE.PC_BUS_USB ||
						API.EDRE_Query(_SerialNumber, QUERY.BRDBUSTYPE, 0) == BOARDTYPE.PC_BUS_WRL ||
						API.EDRE_Query(_SerialNumber, QUERY.BRDBUSTYPE, 0) == BOARDTYPE.PC_BUS_SER ||
                        API.EDRE_Query(_SerialNumber, QUERY.BRDBUSTYPE, 0) == BOARDTYPE.PC_BUS_ETH)
					{
						_NumCJCChan = _NumTempChan/8;
					}
					else 
					{
						_NumCJCChan = 1;
					}

					for (i = 0; i < _NumCJCChan; i++) 
					{
						// The query index i selects the i-th cold-junction sensor; the returned
						// value is the A/D channel it is read from.
						_CJCChan[i] = API.EDRE_Query(_SerialNumber, QUERY.ADAMBCHAN, i);
					}
					
					eapi.SerialNumber = _SerialNumber;
                    statusBar1.Text = "Device = " + eapi.StrBoardName();

					// LoadSetup runs before ConfigureDisplay so the display flags from a
					// configuration file decide which windows appear.
					LoadSetup();
					ConfigureDisplay();
				}
			}
			else
			{
				MessageBox.Show(this, "NO devices found.", "Please Note", MessageBoxButtons.OK);
			}
		}

        #endregion
        #region Display settings 

        /// <summary>
        /// Sets button and menu enabled states from the run status, then shows or hides the bar and
        /// chart windows from their active flags and mirrors those flags in the View menu
        /// checkmarks.
        /// </summary>
        private void ConfigureDisplay()
        {
            switch (_setup.status) 
            {
                case STATUS.RUNNING:
                    {
                        Start.Enabled = false;
                        Stop.Enabled = true;
                        Pause.Enabled = true;
                        mnuEdit.Enabled = false;
                        mnuFile.Enabled = false;
                    }
                    break;
                case STATUS.STOPPED: 
                    {
                        Start.Enabled = true;
                        Stop.Enabled = false;
                        Pause.Enabled = false;
                        mnuEdit.Enabled = true;
                        mnuFile.Enabled = true;
                    }
                    break;
                 // Paused leaves the menus untouched. Pause can only be pressed while running, so
                 // the menus stay disabled, as RUNNING left them, until Stop re-enables them.
                 case STATUS.PAUSED:
                    {
                        Start.Enabled = true;
                        Stop.Enabled = true;
                        Pause.Enabled = false;
                    }
                    break;
            }

            mnuViewBars.Checked = _setup.bardisplay.active;
            if (_setup.bardisplay.active)
            {
                _barDisplay.Show();
            }
            else
            {
                _barDisplay.Hide();
            }
            mnuViewChart.Checked = _setup.chartdisplay.active;
            if (_setup.chartdisplay.active)
            {
                _chartDisplay.Show();
            }
            else
            {
                _chartDisplay.Hide();
            }
        }

        #endregion
        #region setup functions

        /// <summary>
        /// Enables editing only when the board has temperature channels, resets their settings, and
        /// then applies the command-line configuration if one was given.
        /// </summary>
        private void LoadSetup()
        {
            int i;

            if (_NumTempChan < 1)
            {
                mnuEdit.Enabled = false;
                mnuView.Enabled = false;
                return;
            }
            mnuEdit.Enabled = true;
            mnuView.Enabled = true;

            // Every present channel is reset to a new CHANNEL(true) first. Any value the
            // configuration file does not reach keeps this default.
            for (i = 0; i < _NumTempChan; i++)
            {
                _setup.channels[i] = new CHANNEL(true);
            }

            // Without a configuration file the displays are not set up here.
            if (_configfilename != null)
            {
                // Readxml also replaces _SerialNumber when the file contains a serialnumber
                // element, so later reads and data files address the device named in the file.
                if (Readxml(_configfilename))
                {
                    UpdateActiveChan();
                    _barDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _setup.bardisplay.autoscale, _setup.bardisplay.max, _setup.bardisplay.min, _setup.unittype);
                    _chartDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _color, _setup.chartdisplay.autoscale, _setup.chartdisplay.max, _setup.chartdisplay.min, _setup.unittype, _setup.chartdisplay.width);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this, "Fail to load setup.", "Please Note", MessageBoxButtons.OK);
                }
            }
        }

        #endregion
        #region Events

        /// <summary>
        /// Button position selects the action: 0 Start, 1 Stop, 2 Pause, 4 Record; a click on the
        /// separator at 3 does nothing but refresh.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            switch (toolBar1.Buttons.IndexOf(e.Button))
            {
                case 0:
                    {
                        // _Timercount is left as it is. After Pause the countdown resumes where it
                        // stopped; after Stop it is 0, so the first tick scans at once.
                        _setup.status = STATUS.RUNNING;
                        timer.Enabled = true;
                    }
                    break;
                case 1: 
                    {
                        _setup.status = STATUS.STOPPED;
                        timer.Enabled = false;
                        // Resetting the countdown makes the next Start scan on its first tick
                        // instead of finishing an old interval.
                        _Timercount = 0;
                    }
                    break;
                case 2:
                    {
                        _setup.status = STATUS.PAUSED;
                        timer.Enabled = false;
                    }
                    break;
                // For a toggle button Pushed already holds the new state when the click arrives,
                // so _setup.record simply follows it.
                case 4:
                    {
                        _setup.record = record.Pushed;
                        if (_setup.record)
                        {
                            if (!_haveDatafilename)
                            {
                                NewDataFile();
                            }
                            // Checked again because NewDataFile leaves the flag false when its
                            // dialog is cancelled. In that case the toggle is released so the
                            // button and _setup.record agree.
                            if(!_haveDatafilename) {
                                 // abort record because no data filename
                                _setup.record = false;
                                record.Pushed = false;
                            }
                        }
                    } 
                    break;
            }
            // Refreshes after every button, including the separator, so enabled states always
            // match the new status.
            ConfigureDisplay();
        }

        private void mnuViewBars_Click(object sender, System.EventArgs e)
        {
            // Flipping the flag alone changes nothing visible; the ConfigureDisplay call that
            // follows shows or hides the window and updates the checkmark.
            _setup.bardisplay.active = !_setup.bardisplay.active;
            ConfigureDisplay();
        }

        private void mnuViewChart_Click(object sender, System.EventArgs e)
        {
            _setup.chartdisplay.active = !_setup.chartdisplay.active;
            ConfigureDisplay();
        }

        private void mnuEditConfig_Click(object sender, System.EventArgs e)
        {
            // A new channel dialog is built each time and seeded with the current channels, count,
            // scan interval and unit.
            _tempConfig = new frmTempConfig();
            _tempConfig.InitChannels(_setup.channels, _NumTempChan, _setup.ScanInterval, _setup.unittype);
            if (_tempConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Settings come back only on OK. After that the active-channel arrays are rebuilt
                // and both displays are set up again, since channel names, colours and the unit
                // may all have changed.
                _tempConfig.GetChannels(ref _setup.channels, ref _setup.ScanInterval, ref _setup.unittype);
                UpdateActiveChan();
                _barDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _setup.bardisplay.autoscale, _setup.bardisplay.max, _setup.bardisplay.min, _setup.unittype);
                _chartDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _color, _setup.chartdisplay.autoscale, _setup.chartdisplay.max, _setup.chartdisplay.min, _setup.unittype, _setup.chartdisplay.width);
            }
            _tempConfig.Dispose();
        }

        /// <summary>
        /// Rebuilds the packed active-channel arrays in physical order. If channels 0, 3 and 5 are
        /// active, _chan becomes {0, 3, 5}, the names and colours follow the same order, and
        /// _NumActiveChan is 3. With none active the count is 0 and stale entries past it remain
        /// but are not used.
        /// </summary>
        private void UpdateActiveChan() 
        {
            int i;
            _NumActiveChan = 0;
            
            for (i = 0; i < _NumTempChan; i++)
            {
                if (_setup.channels[i].active)
                {
                    _probNames[_NumActiveChan] = _setup.channels[i].prob;
                    _color[_NumActiveChan] = _setup.channels[i].color;
                    _chan[_NumActiveChan] = i;
                    _NumActiveChan++;
                }
            }
        }

        private void mnuFileExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Scans on a tick when the countdown is zero, then reloads it with ScanInterval. With
        /// ScanInterval 9 the first tick scans, the next nine ticks count 9 down to 0, and the
        /// eleventh scans again, so one scan every ten ticks. A ScanInterval of 0 scans on every
        /// tick.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if (_Timercount == 0)
            {
                _Timercount = _setup.ScanInterval;
                ReadChannels();
            }
            else
            {
                _Timercount--;
            }
        }

        /// <summary>
        /// One scan: reads the cold-junction sensors, then each active channel, converts them to
        /// degrees, converts to Fahrenheit if selected, records, checks alarms and updates the
        /// displays, in that order. Any failed A/D read stops logging and returns before anything
        /// is recorded or displayed for that scan.
        /// </summary>
        private void ReadChannels()
        {
            int raw;
            int i, j, ret;
            // TempmC holds cold-junction readings in millidegrees Celsius for the thermocouple
            // calculation. CJCtemp holds the same values in degrees for the file and the bar
            // display.
            int[] TempmC = new int[4];
            float[] temp = new float[32];
            float[] CJCtemp = new float[4];
            bool alarm = false;
            // read cjc's
            for (i = 0; i < _NumCJCChan; i++)
            {
                // Cleared before each read so no earlier reading survives into this one.
                raw = 0;
                // The raw reading comes back through the ref argument. A negative return is a read
                // error and stops logging.
                ret = API.EDRE_ADSingle(_SerialNumber, _CJCChan[i], 0, 0, ref raw);
                if (ret < 0)
                {
                    System.Windows.Forms.MessageBox.Show("Read error has occurred, process stopped.", "ERROR", MessageBoxButtons.OK);
                    _setup.status = STATUS.STOPPED;
                    timer.Enabled = false;
                    _Timercount = 0;
                    ConfigureDisplay();
                    return;
                }
                // The API returns millidegrees, so dividing by 1000 gives degrees: 23456 becomes
                // 23.456.
                TempmC[i] = API.EDRE_CalcCJCmC(raw);
                CJCtemp[i] = TempmC[i] / 1000f;
            }
            // ready temperatures
            
            i = 0;
            j = 0;
            
            // temp is packed like the active-channel arrays: j advances only for active channels,
            // so temp[k] belongs to physical channel _chan[k].
            for (i = 0; i < _NumTempChan; i++)
            {
                raw = 0;
                if (_setup.channels[i].active)
                {
                    ret = API.EDRE_ADSingle(_SerialNumber, i + _TempOffset, 0, 0, ref raw);
                    if (ret < 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Read error has occurred, process stopped.", "ERROR", MessageBoxButtons.OK);
                        _setup.status = STATUS.STOPPED;
                        timer.Enabled = false;
                        _Timercount = 0;
                        ConfigureDisplay();
                        return;
                    }
                    // Probe types ordered below RTD go through the thermocouple calculation with
                    // cold-junction compensation; RTD and any type ordered after it use the RTD
                    // calculation.
                    if (_setup.channels[i].probtype < PROBS.RTD)
                    {
                        // With a single sensor every channel uses TempmC[0]. Otherwise channel i
                        // uses the sensor for its group of eight, so channel 13 uses TempmC[1].
                        if (_NumCJCChan == 1)
                        {
                            temp[j] = API.EDRE_CalcTCmC((int)_setup.channels[i].probtype, raw, TempmC[0]) / 1000f;
                        }
                        else
                        {
                            temp[j] = API.EDRE_CalcTCmC((int)_setup.channels[i].probtype, raw, TempmC[i / 8]) / 1000f;
                        }
                    }
                    else
                    {
                        // The RTD calculation takes only the raw value; no cold-junction reading
                        // is involved.
                        temp[j] = API.EDRE_CalcRTDmC(raw) / 1000f;
                    }
                    j++;
                }
            }
            // Everything is computed in Celsius and converted afterwards, for example 23.456 to
            // 23.456 * 1.8 + 32 = 74.2208. Alarm limits are compared after this step, so they are
            // in the selected unit.
            if (_setup.unittype == UNIT.F)
            {
                for (i = 0; i < _NumCJCChan; i++)
                {
                    CJCtemp[i] = CJCtemp[i] * 1.8f + 32;
                }
                for (i = 0; i < _NumTempChan; i++)
                {
                    temp[i] = temp[i] * 1.8f + 32;
                }
            }

            // save data if required
            if (_setup.record)
            {
                // Append is set before every write so each scan adds a row instead of replacing
                // the file.
                _datafile.Append = true;
                _datafile.AddToFile(ref temp, _NumActiveChan, ref CJCtemp, _NumCJCChan);
            }
            // do alarms first
            _alarmmessage = "";
            // This walk visits channels in the same order as the read loop, so j again lines up
            // temp[j] with physical channel i. The message names the physical channel, as in
            // "channel 5 = 81.2, ".
            i = 0;
            j = 0;
            for (i = 0; i < _NumTempChan; i++)
            {
                if (_setup.channels[i].active)
                {
                    if (_setup.channels[i].alarmactive)
                    {
                        if (_setup.channels[i].alarmcondition == ALARM.OVER)
                        {
                            if (temp[j] > _setup.channels[i].alarm)
                            {
                                alarm = true;
                                _alarmmessage = _alarmmessage + "channel " + i.ToString() + " = " + temp[j].ToString() + ", ";
                            }
                        }
                        else
                        {
                            if (temp[j] < _setup.channels[i].alarm)
                            {
                                alarm = true;
                                _alarmmessage = _alarmmessage + "channel " + i.ToString() + " = " + temp[j].ToString() + ", ";
                            }
                        }
                    }
                    j++;
                }
            }
            // Edge-triggered: DoAlarm runs only when alarm goes from off to on, not on every scan
            // that stays in alarm.
            if (!_alarmon)
            {
                if (alarm)
                {
                    DoAlarm();
                }
            }
            // The latch is cleared only when no channel is in alarm, so one channel returning to
            // range does not reset while another is still out of limits.
            if (_alarmon && !alarm)
            {
                ResetAlarm();
            }

            // and display data if required
            if (_setup.bardisplay.active)
            {
                // Both displays receive the packed values with the active count; only the bar
                // display also gets the cold-junction readings.
                _barDisplay.Update(temp, _NumActiveChan, CJCtemp, _NumCJCChan);
            }

            if (_setup.chartdisplay.active)
            {
                _chartDisplay.Update(temp, _NumActiveChan);
            }

         }

        #endregion
        #region Edit Bar

        /// <summary>
        /// Bar settings change only on OK, and the bar display is set up again with the existing
        /// active-channel arrays, since channel selection is unchanged here.
        /// </summary>
        private void mnuEditBar_Click(object sender, System.EventArgs e)
        {
            _barConfig = new frmBarConfig();
            _barConfig.InitSetup(_setup.bardisplay.autoscale, _setup.bardisplay.max, _setup.bardisplay.min);
            if (_barConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _barConfig.GetSetup(ref _setup.bardisplay.autoscale, ref _setup.bardisplay.max, ref _setup.bardisplay.min);
                _barDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _setup.bardisplay.autoscale, _setup.bardisplay.max, _setup.bardisplay.min, _setup.unittype);
            }
            _barConfig.Dispose();

        }

        #endregion
        #region Datafiles

        private void mnuFileDataFile_Click(object sender, System.EventArgs e)
        {
            NewDataFile();
        }

        private void mnuFileAdd_Click(object sender, System.EventArgs e)
        {
            AddDataFile();
        }

        /// <summary>
        /// Chooses an existing CSV file to append to. No header is written, so the new rows follow
        /// whatever header the file already has. Cancelling clears _haveDatafilename, so a later
        /// Record press asks for a new file.
        /// </summary>
        private void AddDataFile()
        {
            // Both data file dialogs start in the same folder under the user's application data
            // directory.
            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\WV2";
            openFileDialog1.Filter = "Temperature logger Data files|*.CSV";
            openFileDialog1.DefaultExt = "CSV";
            if (openFileDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                _datafilename = openFileDialog1.FileName;
                _haveDatafilename = true;
                _datafile.FileName = _datafilename;
            }
            else
            {
                MessageBox.Show("No filename was selected.", "Please note", MessageBoxButtons.OK);
                _haveDatafilename = false;
            }

        }

        /// <summary>
        /// Creates a data file and writes its header: first one "Ambient n" column per
        /// cold-junction sensor, then one column per active channel named by its probe, in physical
        /// channel order, which matches the packing of temp.
        /// </summary>
        private void NewDataFile()
        {
            int i;
            // 36 slots hold the largest header: 4 cold-junction columns plus 32 temperature
            // columns.
            string[] header = new string[36];
            int j = 0;
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\WV2";
            saveFileDialog1.Filter = "Temperature logger Data files|*.CSV";
            saveFileDialog1.DefaultExt = "CSV";
            if (saveFileDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                _datafilename = saveFileDialog1.FileName;
                _haveDatafilename = true;
                _datafile.FileName = _datafilename;
                i = 0;
                j=0;
                for (i = 0; i < _NumCJCChan; i++)
                {
                    // j equals i throughout this loop, so the labels run "Ambient 0", "Ambient 1",
                    // and so on.
                    header[j] = "Ambient " + j.ToString();
                    j++;
                }
                for (i = 0; i < _NumTempChan; i++)
                {
                    if (_setup.channels[i].active)
                    {
                        header[j] = _setup.channels[i].prob;
                        j++;
                    }
                }
                // j is the column count. With two sensors and channels 0 and 3 active, the header
                // is Ambient 0, Ambient 1, prob of 0, prob of 3, and j is 4.
                _datafile.AddFileHeared(header, j);
            }
            else
            {
                MessageBox.Show("No filename was selected.", "Please note", MessageBoxButtons.OK);
                _haveDatafilename = false;
            }
        }

        #endregion
        #region About

        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            // A new About form is shown modally and disposed once it closes.
            _about = new frmAbout();
            _about.ShowDialog();
            _about.Dispose();
        }

        #endregion
        #region Alarm

        /// <summary>
        /// Replaces the alarm settings only on OK, but always calls ResetAlarm afterwards. That
        /// clears the latch and drives the output to its idle level under the current settings, so
        /// the next out-of-limit scan triggers afresh.
        /// </summary>
        private void mnuEditAlarm_Click(object sender, System.EventArgs e)
        {
            _alarmConfig = new frmAlarm();
            _alarmConfig.InitSettings(_alarmsetup);
            if (_alarmConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _alarmsetup = _alarmConfig.GetSetup();
            }
            _alarmConfig.Dispose();
            ResetAlarm();
        }

        #endregion
        #region Chart

        /// <summary>
        /// Active channels are rebuilt before the chart is set up again, so the chart sees the
        /// current names, colours and channel numbers along with its new scale and width.
        /// </summary>
        private void mnuEditChart_Click(object sender, System.EventArgs e)
        {
            _chartConfig = new frmChartConfig();
            _chartConfig.InitSetup(_setup.chartdisplay.autoscale, _setup.chartdisplay.max, _setup.chartdisplay.min, _setup.chartdisplay.width);
            if (_chartConfig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                UpdateActiveChan();
                _chartConfig.GetSetup(ref _setup.chartdisplay.autoscale, ref _setup.chartdisplay.max, ref _setup.chartdisplay.min, ref _setup.chartdisplay.width);
                _chartDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _color, _setup.chartdisplay.autoscale, _setup.chartdisplay.max, _setup.chartdisplay.min, _setup.unittype, _setup.chartdisplay.width);
            }
            _chartConfig.Dispose();
        }

        /// <summary>
        /// Raises the alarm once per episode: it returns at once if already latched, and otherwise
        /// sets the latch and then acts on the digital output and mail settings.
        /// </summary>
        private void DoAlarm()
        {
            if (_alarmon)
            {
                return;
            }
            _alarmon = true;
            if (_alarmsetup.doactive)
            {
                // portout chooses the output behaviour. Mode 0 writes 1 << channel when the alarm
                // starts and 0 on reset. Mode 1 writes 0 on alarm and 1 << channel on reset. Mode
                // 2 writes 1 << channel and then 0 right away, a short pulse, and reset writes 0.
                // With channel 3 the value written is 8.
                switch (_alarmsetup.portout)
                {
                    case 0: API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 1 << _alarmsetup.channel);
                        break;
                    case 1: API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 0);
                        break;
                    case 2:
                        API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 1 << _alarmsetup.channel);
                        API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 0);
                        break;
                }
            }
            // Mail carries the message built by the last scan, listing every channel in alarm. A
            // failed send shows a box but leaves the latch set, so nothing is retried until the
            // alarm clears and rises again.
            if (_alarmsetup.emailactive)
            {
                Settings es;
                es = new Settings(_alarmsetup.smtp, _alarmsetup.to, _alarmsetup.subject, _alarmsetup.from);
                if (!es.Sendmail(_alarmmessage))
                {
                    System.Windows.Forms.MessageBox.Show(this, "email failed");
                }
            }
        }

        /// <summary>
        /// Clears the latch and puts the digital output back to its idle level for the chosen
        /// portout mode; mail is never sent on reset. A portout outside 0 to 2 writes nothing.
        /// </summary>
        private void ResetAlarm()
        {
            _alarmon = false;
            if (_alarmsetup.doactive)
            {
                switch (_alarmsetup.portout)
                {
                    case 0: API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 0);
                        break;
                    case 1: API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 1 << _alarmsetup.channel);
                        break;
                    case 2:
                        API.EDRE_DioWrite(_alarmsetup.sn, _alarmsetup.port, 0);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
        #region XML file

        /// <summary>
        /// Writes the whole configuration to _configfilename as indented UTF-8 XML. Booleans are
        /// stored as "1" or "0", enums by name and colours by Name, which is the form Readxml
        /// expects. Any exception makes it return false.
        /// </summary>
        private bool Writexml(string filename)
        {
            XmlTextWriter xml;
            int i;
            bool error = false;

            try
            {
                xml = new XmlTextWriter(_configfilename, System.Text.Encoding.UTF8);
                xml.Formatting = Formatting.Indented;

                // Writes the XML declaration with standalone="yes".
                xml.WriteStartDocument(true);
                xml.WriteStartElement("TemperatureLogger");
                xml.WriteAttributeString("version", "1.0");

                xml.WriteStartElement("Setup");
                xml.WriteAttributeString("no", "0");
                xml.WriteAttributeString("type", "TempLogging");


                // name and description are written as the text "0"; Readxml does not read either
                // back.
                xml.WriteElementString("name", XmlConvert.ToString(0));
                xml.WriteElementString("description", XmlConvert.ToString(0));
                xml.WriteElementString("serialnumber", XmlConvert.ToString(_SerialNumber));

                xml.WriteStartElement("settings");
                xml.WriteElementString("scaninterval", XmlConvert.ToString(_setup.ScanInterval));
                // The unit is stored by enum name; Readxml compares against UNIT.C's name and
                // treats every other value as Fahrenheit.
                xml.WriteElementString("unittype", (_setup.unittype).ToString());
                xml.WriteEndElement();

                xml.WriteStartElement("chart");
                xml.WriteElementString("width", XmlConvert.ToString(_setup.chartdisplay.width));
                xml.WriteElementString("max", XmlConvert.ToString(_setup.chartdisplay.max));
                xml.WriteElementString("min", XmlConvert.ToString(_setup.chartdisplay.min));
                if (_setup.chartdisplay.autoscale)
                {
                    xml.WriteElementString("autosize", "1");
                }
                else
                {
                    xml.WriteElementString("autosize", "0");
                }
                if (_setup.chartdisplay.active)
                {
                    xml.WriteElementString("active", "1");
                }
                else
                {
                    xml.WriteElementString("active", "0");
                }
                xml.WriteEndElement();

                xml.WriteStartElement("bar");
                xml.WriteElementString("max", XmlConvert.ToString(_setup.bardisplay.max));
                xml.WriteElementString("min", XmlConvert.ToString(_setup.bardisplay.min));
                if (_setup.bardisplay.autoscale)
                {
                    xml.WriteElementString("autosize", "1");
                }
                else
                {
                    xml.WriteElementString("autosize", "0");
                }
                 if (_setup.bardisplay.active)
                {
                    xml.WriteElementString("active", "1");
                }
                else
                {
                    xml.WriteElementString("active", "0");
                }
                xml.WriteEndElement();

                // Element order matters: Readxml ends the alarm section when it reads subject, so
                // subject must stay last here.
                xml.WriteStartElement("alarm");
                if (_alarmsetup.doactive)
                {
                    xml.WriteElementString("doactive", "1");
                }
                else
                {
                    xml.WriteElementString("doactive", "0");
                }
                    xml.WriteElementString("sn", XmlConvert.ToString(_alarmsetup.sn));
                    xml.WriteElementString("port", XmlConvert.ToString(_alarmsetup.port));
                    xml.WriteElementString("channel", XmlConvert.ToString(_alarmsetup.channel));
                    xml.WriteElementString("portout", XmlConvert.ToString(_alarmsetup.portout));
                    if (_alarmsetup.emailactive)
                    {
                        xml.WriteElementString("emailactive", "1");
                    }
                    else
                    {
                        xml.WriteElementString("emailactive", "0");
                    }
                    xml.WriteElementString("smtp", _alarmsetup.smtp);
                    xml.WriteElementString("to", _alarmsetup.to);
                    xml.WriteElementString("from", _alarmsetup.from);
                    xml.WriteElementString("subject", _alarmsetup.subject);
                xml.WriteEndElement();

                xml.WriteStartElement("channels");
                // Count of channel entries; Readxml parses it but does not use it.
                xml.WriteElementString("channel", XmlConvert.ToString(_setup.channels.Length));
                for (i = 0; i < _setup.channels.Length; i++)
                {
                    // One chanN element per entry of _setup.channels, each holding its child
                    // elements in a fixed order ending with alarmcondition, which Readxml uses to
                    // close each channel.
                    xml.WriteStartElement("chan" + i.ToString());
                    if (_setup.channels[i].active)
                    {
                        xml.WriteElementString("active", "1");
                    }
                    else
                    {
                        xml.WriteElementString("active", "0");
                    }
                    xml.WriteElementString("prob", _setup.channels[i].prob);
                    xml.WriteElementString("probtype", _setup.channels[i].probtype.ToString());
                    // Stored by colour name so Color.FromName can rebuild it on load.
                    xml.WriteElementString("color", _setup.channels[i].color.Name);
                    xml.WriteElementString("alarm", _setup.channels[i].alarm.ToString());
                    if (_setup.channels[i].alarmactive)
                    {
                        xml.WriteElementString("alarmactive", "1");
                    }
                    else
                    {
                        xml.WriteElementString("alarmactive", "0");
                    }
                    // OVER is stored as 1 and any other condition as 0; Readxml maps 0 back to
                    // UNDER.
                    if (_setup.channels[i].alarmcondition == ALARM.OVER)
                    {
                        xml.WriteElementString("alarmcondition", "1");
                    }
                    else
                    {
                        xml.WriteElementString("alarmcondition", "0");
                    }
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();

                xml.WriteEndElement();

                xml.WriteEndDocument();
                xml.Flush();
                xml.Close();

            }
            catch
            { error = true; };

            if (error) 
            {
                return false;
            };
            return true;
        }

        /// <summary>
        /// Reads the configuration in one forward pass. Each section's inner loop keeps reading
        /// until one fixed closing element: unittype for settings, active for chart and bar,
        /// subject for alarm, and the alarmcondition of the 32nd channel for channels. If that
        /// element never comes, the reader runs out of input, an ApplicationException is thrown,
        /// and the method returns false; values assigned before that point stay applied.
        /// </summary>
        private bool Readxml(string filename)
        {
            XmlTextReader xml = null;
            bool endel = false;
            bool end = false;
            int n = 0;
            bool error = false;

            try
            {
                xml = new XmlTextReader(filename);
                // With no resolver, the reader does not fetch external DTDs or entities that the
                // file refers to.
                xml.XmlResolver = null;
                while (xml.Read())
                {
                    if (xml.NodeType == XmlNodeType.Element)
                    {
                        if (xml.Name == "serialnumber")
                        {
                            if (xml.NodeType == XmlNodeType.Element)
                            {
                                // Reading once more moves onto the element's text node, whose
                                // Value is the content. A missing node ends the read with an
                                // exception.
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                _SerialNumber = XmlConvert.ToInt32(xml.Value);
                            }
                        }
                        if (xml.Name == "settings")
                        {
                            endel = false;
                            while (!endel)
                            {
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                if (xml.Name == "scaninterval")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.ScanInterval = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "unittype")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        // Only an exact match with UNIT.C's name selects Celsius;
                                        // any other text, including an empty one, selects
                                        // Fahrenheit.
                                        if (xml.Value == (UNIT.C).ToString())
                                        {
                                            _setup.unittype = UNIT.C;
                                        }
                                        else
                                        {
                                            _setup.unittype = UNIT.F;
                                        }
                                        // unittype closes the settings section, so scaninterval
                                        // must come before it in the file.
                                        endel = true;
                                    }
                                }
                            }
                        }
                        if (xml.Name == "chart")
                        {
                            endel = false;
                            while (!endel)
                            {
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                if (xml.Name == "width")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.chartdisplay.width = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "max")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.chartdisplay.max = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "min")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.chartdisplay.min = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "autosize")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _setup.chartdisplay.autoscale = true;
                                        }
                                        else
                                        {
                                            _setup.chartdisplay.autoscale = false;
                                        }
                                    }
                                }
                                if (xml.Name == "active")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _setup.chartdisplay.active = true;
                                        }
                                        else
                                        {
                                            _setup.chartdisplay.active = false;
                                        }
                                        // active closes the chart section; width, max, min and
                                        // autosize after it in the same section would not be read.
                                        endel = true;
                                    }
                                }
                            }
                        }
                        if (xml.Name == "bar")
                        {
                            endel = false;
                            while (!endel)
                            {
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                if (xml.Name == "max")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.bardisplay.max = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "min")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _setup.bardisplay.min = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "autosize")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _setup.bardisplay.autoscale = true;
                                        }
                                        else
                                        {
                                            _setup.bardisplay.autoscale = false;
                                        }
                                    }
                                }
                                if (xml.Name == "active")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _setup.bardisplay.active = true;
                                        }
                                        else
                                        {
                                            _setup.bardisplay.active = false;
                                        }
                                        endel = true;
                                    }
                                }
                           }
                        }
                        // Inside this section the child named "channel" is the alarm output bit.
                        // It is handled here and not by the channels section because each inner
                        // loop consumes its own section's elements before the outer loop looks
                        // again.
                        if (xml.Name == "alarm")
                        {
                            endel = false;
                            while (!endel)
                            {
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                if (xml.Name == "doactive")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _alarmsetup.doactive = true;
                                        }
                                        else
                                        {
                                            _alarmsetup.doactive = false;
                                        }
                                    }
                                }
                                if (xml.Name == "sn")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.sn = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "port")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.port = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "channel")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.channel = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "portout")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.portout = XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                if (xml.Name == "emailactive")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        if (xml.Value == "1")
                                        {
                                            _alarmsetup.emailactive = true;
                                        }
                                        else
                                        {
                                            _alarmsetup.emailactive = false;
                                        }
                                    }
                                }
                                if (xml.Name == "smtp")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.smtp = xml.Value;
                                    }
                                }
                                if (xml.Name == "to")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.to = xml.Value;
                                    }
                                }
                                if (xml.Name == "from")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.from = xml.Value;
                                    }
                                }
                                if (xml.Name == "subject")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        _alarmsetup.subject = xml.Value;
                                        endel = true;
                                    }
                                }
                            }
                        }
                        if (xml.Name == "channels")
                        {
                            endel = false;
                            while (!endel)
                            {
                                if (!xml.Read()) { throw new System.ApplicationException(); }
                                // The count is parsed, so a non-integer fails the whole read, but
                                // the value is not kept.
                                if (xml.Name == "channel")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        if (!xml.Read()) { throw new System.ApplicationException(); }
                                        XmlConvert.ToInt32(xml.Value);
                                    }
                                }
                                // Names chan0 to chan31 are accepted, but the number in the name
                                // is not used: n counts the channel elements handled so far, so
                                // the k-th chanN element fills _setup.channels[k] whatever its
                                // name.
                                if (xml.Name == "chan0" || 
                                    xml.Name == "chan1" || 
                                    xml.Name == "chan2" || 
                                    xml.Name == "chan3" ||
                                    xml.Name == "chan4" ||
                                    xml.Name == "chan5" ||
                                    xml.Name == "chan6" ||
                                    xml.Name == "chan7" ||
                                    xml.Name == "chan8" ||
                                    xml.Name == "chan9" ||
                                    xml.Name == "chan10" ||
                                    xml.Name == "chan11" ||
                                    xml.Name == "chan12" ||
                                    xml.Name == "chan13" ||
                                    xml.Name == "chan14" ||
                                    xml.Name == "chan15" ||
                                    xml.Name == "chan16" ||
                                    xml.Name == "chan17" ||
                                    xml.Name == "chan18" ||
                                    xml.Name == "chan19" ||
                                    xml.Name == "chan20" ||
                                    xml.Name == "chan21" ||
                                    xml.Name == "chan22" ||
                                    xml.Name == "chan23" ||
                                    xml.Name == "chan24" ||
                                    xml.Name == "chan25" ||
                                    xml.Name == "chan26" ||
                                    xml.Name == "chan27" ||
                                    xml.Name == "chan28" ||
                                    xml.Name == "chan29" ||
                                    xml.Name == "chan30" ||
                                    xml.Name == "chan31")
                                {
                                    if (xml.NodeType == XmlNodeType.Element)
                                    {
                                        // When the 32nd channel element (n == 31) starts, the
                                        // section is marked to finish after it.
                                        if (n == 31) { endel = true; }
                                        end = false;
                                        while (!end)
                                        {
                                            if (!xml.Read()) { throw new System.ApplicationException(); }
                                            if (xml.Name == "active")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    if (xml.Value == "1")
                                                    {
                                                        _setup.channels[n].active = true;
                                                    }
                                                    else
                                                    {
                                                        _setup.channels[n].active = false;
                                                    }
                                                }
                                            }
                                            if (xml.Name == "prob")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    _setup.channels[n].prob = xml.Value;
                                                }
                                            }
                                            if (xml.Name == "probtype")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    // Each value is compared with the name of a probe
                                                    // type; text that matches none leaves the channel's
                                                    // earlier probtype in place.
                                                    if (xml.Value == (PROBS.TYPE_J).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_J; }
                                                    if (xml.Value == (PROBS.TYPE_K).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_K; }
                                                    if (xml.Value == (PROBS.TYPE_N).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_N; }
                                                    if (xml.Value == (PROBS.TYPE_R).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_R; }
                                                    if (xml.Value == (PROBS.TYPE_S).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_S; }
                                                    if (xml.Value == (PROBS.TYPE_T).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_T; }
                                                    if (xml.Value == (PROBS.TYPE_B).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_B; }
                                                    if (xml.Value == (PROBS.TYPE_C).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_C; }
                                                    if (xml.Value == (PROBS.TYPE_E).ToString())
                                                    { _setup.channels[n].probtype = PROBS.TYPE_E; }
                                                    if (xml.Value == (PROBS.RTD).ToString())
                                                    { _setup.channels[n].probtype = PROBS.RTD; }
                                                }
                                            }
                                            if (xml.Name == "color")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    _setup.channels[n].color = Color.FromName(xml.Value);
                                                }
                                            }
                                            if (xml.Name == "alarm")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    // The limit is parsed as an integer; text that is
                                                    // not an integer fails the whole read.
                                                    _setup.channels[n].alarm = XmlConvert.ToInt32(xml.Value);
                                                }
                                            }
                                            if (xml.Name == "alarmactive")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    if (xml.Value == "1")
                                                    {
                                                        _setup.channels[n].alarmactive = true;
                                                    }
                                                    else
                                                    {
                                                        _setup.channels[n].alarmactive = false;
                                                    }
                                                }
                                            }
                                            if (xml.Name == "alarmcondition")
                                            {
                                                if (xml.NodeType == XmlNodeType.Element)
                                                {
                                                    if (!xml.Read()) { throw new System.ApplicationException(); }
                                                    if (xml.Value == "1")
                                                    {
                                                        _setup.channels[n].alarmcondition = ALARM.OVER;
                                                    }
                                                    else
                                                    {
                                                        _setup.channels[n].alarmcondition = ALARM.UNDER;
                                                    }
                                                    // alarmcondition closes each channel and advances n,
                                                    // so it must be the last child of every chanN
                                                    // element.
                                                    end = true;
                                                    n++;
                                                    
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                if (xml != null) { xml.Close(); }
                error = true;
            }
            finally
            {
                if (xml != null) { xml.Close(); }
            }
            if (error) { return false; }
            return true;
        }

        /// <summary>
        /// Picks a new configuration path, stores it as the current one even if the write then
        /// fails, and writes to it.
        /// </summary>
        private void mnuFileSaveAs_Click(object sender, System.EventArgs e)
        {
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\WV2";
            saveFileDialog1.Filter = "Temperature logger Configuration files|*.TM2";
            saveFileDialog1.DefaultExt = "TM2";
            if (saveFileDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                _configfilename = saveFileDialog1.FileName;
                if (!Writexml(_configfilename))
                {
                    System.Windows.Forms.MessageBox.Show(this, "Fail to save setup.", "Please Note", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// With no configuration path yet, Save behaves as Save As; otherwise it overwrites the
        /// current file.
        /// </summary>
        private void mnuFileSave_Click(object sender, System.EventArgs e)
        {
            if(_configfilename == null)
            {
                mnuFileSaveAs_Click(sender, e);
            }
            else
            {
                if (!Writexml(_configfilename))
                {
                    System.Windows.Forms.MessageBox.Show(this, "Fail to save setup.", "Please Note", MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Loads a chosen configuration over the current settings. Unlike LoadSetup it does not
        /// reset the channels first, so values the file does not reach keep their present settings.
        /// ConfigureDisplay is not called here, so loaded active flags for the bar and chart take
        /// effect at the next ConfigureDisplay call.
        /// </summary>
        private void mnuFileLoad_Click(object sender, System.EventArgs e)
        {
            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\WV2";
            openFileDialog1.Filter = "Temperature logger Configuration files|*.TM2";
            openFileDialog1.DefaultExt = "TM2";
            if (openFileDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                _configfilename = openFileDialog1.FileName;
                if (Readxml(_configfilename))
                {
                    // Active channels and both displays are rebuilt only after a successful read;
                    // on failure a message is shown, although values read before the failure have
                    // already been applied.
                    UpdateActiveChan();
                    _barDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _setup.bardisplay.autoscale, _setup.bardisplay.max, _setup.bardisplay.min, _setup.unittype);
                    _chartDisplay.Setup(_NumActiveChan, _NumCJCChan, _probNames, _chan, _color, _setup.chartdisplay.autoscale, _setup.chartdisplay.max, _setup.chartdisplay.min, _setup.unittype, _setup.chartdisplay.width);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(this, "Fail to load setup.", "Please Note", MessageBoxButtons.OK);
                }
            }
        }

        #endregion

        private void mnuHelp_Click(object sender, System.EventArgs e)
        {
            // Opens the help file by bare file name with this form as parent.
            Help.ShowHelp(this, "TEMPLOGGER.HLP");
        }
	}
}
