/*
 * Drives the temperature logger's main form end to end: each test builds frmMain, calls its menu,
 * toolbar and timer handlers by name, answers the dialogs they open, and checks the setup kept in
 * _setup, the bar and chart displays, the CSV files written and the console. The driver reads the
 * board from the file named by EDRE_BOARD; the constructor copies the shipped board into a fresh
 * folder and points EDRE_BOARD at it, and tests prepend lines to change readings. Console output
 * goes to output so the port writes printed by EDRE_DioWrite can be checked, and Dispose restores
 * the console, disposes every form started and clears EDRE_BOARD.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EagleChart;
using TemperatureLogger;
using Xunit;

/// <summary>
/// The program's jobs, through frmMain as Main starts it, on the board stand-in.
/// </summary>
public class LoggerTests : IDisposable
{
    /// <summary>
    /// From the test output folder four levels up, then stubs/EDRE/board.txt; Board copies it into
    /// each test's folder rather than changing it.
    /// </summary>
    static readonly string ShippedBoard = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/EDRE/board.txt");
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own folder for board, logs and
    /// setups.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "logger-" + Guid.NewGuid().ToString("N"));
    readonly List<Form> forms = new List<Form>();
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Taken before the constructor redirects Console, so Dispose can restore the real writer.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public LoggerTests()
    {
        Directory.CreateDirectory(folder);
        Board();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        forms.ForEach(f => f.Dispose());
        // Clearing the variable leaves no board for the next test until its own constructor sets
        // one.
        Environment.SetEnvironmentVariable("EDRE_BOARD", null);
    }

    /// <summary>
    /// The shipped board, after lines that come first and so stand for its own.
    /// </summary>
    void Board(params string[] lines)
    {
        string name = Path.Combine(folder, "board.txt");
        // The driver's board lookup returns the first line with a matching key, so lines given
        // here override the shipped ones, e.g. Board("ADNUMTMP 0"). The file is rewritten whole at
        // each call and read afresh at every driver call, so a form already running sees the
        // change at its next tick.
        File.WriteAllLines(name, lines.Concat(File.ReadAllLines(ShippedBoard)));
        Environment.SetEnvironmentVariable("EDRE_BOARD", name);
    }

    /// <summary>
    /// Shows the main form as Main does; the splash is answered, then the given dialogs.
    /// </summary>
    List<string> Start(frmMain main, params Action<Form>[] answers)
    {
        // Added before the form is shown, so Dispose still disposes it when showing it or an
        // answer fails.
        forms.Add(main);
        // The first answer goes to the splash, so the text of the first dialog after it is item 1
        // of the returned list, as the start-up tests read it.
        return Ui.Answer(main.Show, new Action<Form>[] { Ui.Ok }.Concat(answers).ToArray());
    }

    frmMain Start()
    {
        var main = new frmMain();
        Start(main);
        return main;
    }

    static T Setup<T>(frmMain main, string field) => Ui.Get<T>(Ui.Get<object>(main, "_setup"), field);

    static CHANNEL[] Channels(frmMain main) => Setup<CHANNEL[]>(main, "channels");

    /// <summary>
    /// Edit > Configure Channels: the given probes made active, then edit for the rest.
    /// </summary>
    static void Configure(frmMain main, int[] probes, Action<Form> edit = null)
    {
        Ui.Answer(() => Ui.Click(main, "mnuEditConfig_Click"), f =>
        {
            // chkActive holds one box per probe, indexed by probe number; edit runs afterwards, so
            // it can change any field of an active probe before OK.
            foreach (int p in probes) Ui.Get<CheckBox[]>(f, "chkActive")[p].Checked = true;
            edit?.Invoke(f);
            Ui.Ok(f);
        });
    }

    static void Press(frmMain main, string button, params Action<Form>[] answers)
    {
        // The event names the toolbar button, as a real click would, since the one handler serves
        // every button.
        var args = new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(main, button));
        Ui.Answer(() => Ui.Call(main, "toolBar1_ButtonClick", Ui.Get<ToolBar>(main, "toolBar1"), args), answers);
    }

    static void Tick(frmMain main, params Action<Form>[] answers) => Ui.Answer(() => Ui.Click(main, "timer_Tick"), answers);

    /// <summary>
    /// One value per TempBar, in the order the bar display holds its controls: the ambient bars,
    /// then the active probes, as the scan tests show.
    /// </summary>
    static float[] Bars(frmMain main) => Ui.Get<Form>(main, "_barDisplay").Controls.OfType<TempBar.TempBar>().Select(b => b.Value).ToArray();

    static Chart Chart(frmMain main) => Ui.Get<Form>(main, "_chartDisplay").Controls.OfType<Chart>().Single();

    static void Value(Form f, string name, decimal value) => Ui.Find<NumericUpDown>(f, name).Value = value;

    static string[] DioWrites(StringWriter output) =>
        output.ToString().Split('\n').Where(l => l.StartsWith("EDRE_DioWrite")).Select(l => l.Trim()).ToArray();

    [Fact]
    public void StartUpFindsTheBoardAndLoadsTheSetupNamedOnTheCommandLine()
    {
        string config = Path.Combine(folder, "start.TM2");
        File.WriteAllText(config, "<TemperatureLogger><Setup><serialnumber>1001</serialnumber>" +
            "<settings><scaninterval>3</scaninterval><unittype>F</unittype></settings></Setup></TemperatureLogger>");
        var main = new frmMain(config);
        Start(main);
        // The status text is built from the board's NAME line, and finding the board also enabled
        // Edit, View and Start.
        Assert.Equal("Device = Stand-in USB temperature board", Ui.Get<StatusBar>(main, "statusBar1").Text);
        Assert.True(Ui.Get<MenuItem>(main, "mnuEdit").Enabled);
        Assert.True(Ui.Get<MenuItem>(main, "mnuView").Enabled);
        Assert.True(Ui.Get<ToolBarButton>(main, "Start").Enabled);
        // Scan interval 3 and unit F come from the setup file given to the constructor; the two
        // counts below come from the board's answers.
        Assert.Equal(3L, Setup<long>(main, "ScanInterval"));
        Assert.Equal(UNIT.F, Setup<UNIT>(main, "unittype"));
        Assert.Equal(4, Ui.Get<int>(main, "_NumCJCChan"));
        Assert.Equal(8, Ui.Get<int>(main, "_TempOffset"));
    }

    [Fact]
    public void StartUpWithoutATemperatureBoardSaysSo()
    {
        // With EDRE_BOARD unset every driver query answers 0, so no board is found and Edit stays
        // disabled.
        Environment.SetEnvironmentVariable("EDRE_BOARD", null);
        var main = new frmMain();
        Assert.Equal("NO devices found.", Start(main, Ui.Ok)[1]);
        Assert.False(Ui.Get<MenuItem>(main, "mnuEdit").Enabled);

        Board("ADNUMTMP 0");
        main = new frmMain();
        // A board is present but ADNUMTMP now answers 0, giving the second message and no device
        // name in the status bar.
        Assert.Equal("NO devices with temperature channels found.", Start(main, Ui.Ok)[1]);
        Assert.Equal("", Ui.Get<StatusBar>(main, "statusBar1").Text);
    }

    [Fact]
    public void ConfigureChannelsReachesTheSetupAndBothDisplays()
    {
        var main = Start();
        Configure(main, new[] { 0, 9 }, f =>
        {
            Ui.Get<TextBox[]>(f, "txtProb")[0].Text = "Oven";
            Ui.Get<ComboBox[]>(f, "cboType")[9].SelectedIndex = (int)PROBS.RTD;
            Ui.Get<ComboBox[]>(f, "cboColor")[9].SelectedItem = "Blue";
            Ui.Get<NumericUpDown[]>(f, "spinAlarm")[9].Value = 120;
            // cboUnit is indexed by UNIT and cboType by PROBS, so the enums' values must match the
            // item order.
            Ui.Get<ComboBox>(f, "cboUnit").SelectedIndex = (int)UNIT.F;
        });
        CHANNEL[] channels = Channels(main);
        Assert.True(channels[0].active && channels[9].active && !channels[1].active);
        Assert.Equal("Oven", channels[0].prob);
        Assert.Equal(PROBS.RTD, channels[9].probtype);
        Assert.Equal(Color.Blue, channels[9].color);
        Assert.Equal(120, channels[9].alarm);
        Assert.Equal(UNIT.F, Setup<UNIT>(main, "unittype"));

        Form bars = Ui.Get<Form>(main, "_barDisplay");
        // Six bars: the four ambient sensors this board has, then the two active probes.
        Assert.Equal(6, Bars(main).Length);
        Assert.Contains(bars.Controls.OfType<Label>(), l => l.Text == "Oven (0)");
        Assert.All(bars.Controls.OfType<TempBar.TempBar>(), b => Assert.Equal("F", b.Units));
        Assert.Equal("°F", Chart(main).YCaption);
        Assert.Equal(2, Ui.Get<int>(Ui.Get<object>(Chart(main), "_setup"), "numchan"));
        // The chart gets one channel per active probe, in probe order, so probe 9's Blue is chart
        // channel 1.
        Assert.Equal(Color.Blue, Ui.Get<Color[]>(Ui.Get<object>(Chart(main), "_setup"), "chancolor")[1]);
    }

    [Fact]
    public void BarAndChartSettingsAndTheViewMenu()
    {
        var main = Start();
        Ui.Answer(() => Ui.Click(main, "mnuEditBar_Click"), f =>
        {
            // The bar dialog hides the width field that the chart dialog sets as ChartWidth.
            Assert.False(Ui.Find<NumericUpDown>(f, "spinwidth").Visible);
            Value(f, "spinmax", 200);
            Value(f, "spinmin", -20);
            Ui.Ok(f);
        });
        Assert.Equal(200, Ui.Get<int>(Setup<object>(main, "bardisplay"), "max"));
        Assert.All(Ui.Get<Form>(main, "_barDisplay").Controls.OfType<TempBar.TempBar>(), b => Assert.Equal(200f, b.Max));
        Assert.All(Ui.Get<Form>(main, "_barDisplay").Controls.OfType<TempBar.TempBar>(), b => Assert.Equal(-20f, b.Min));

        Ui.Answer(() => Ui.Click(main, "mnuEditChart_Click"), f =>
        {
            Value(f, "spinwidth", 30);
            Value(f, "spinmax", 150);
            // checkBox1 in the chart dialog is the AutoScale switch.
            Ui.Find<CheckBox>(f, "checkBox1").Checked = true;
            Ui.Ok(f);
        });
        Assert.Equal(30, Chart(main).ChartWidth);
        Assert.Equal(150f, Chart(main).Max);
        Assert.True(Chart(main).AutoScale);

        foreach (string view in new[] { "Bars", "Chart" })
        {
            Form display = Ui.Get<Form>(main, view == "Bars" ? "_barDisplay" : "_chartDisplay");
            Ui.Click(main, "mnuView" + view + "_Click");
            Assert.True(display.Visible);
            Assert.True(Ui.Get<MenuItem>(main, "mnuView" + view).Checked);
            // The display's own close box hides it and leaves it usable.
            display.Close();
            Assert.False(display.Visible || display.IsDisposed);
            Ui.Click(main, "mnuView" + view + "_Click");
            Ui.Click(main, "mnuView" + view + "_Click");
            Assert.True(display.Visible);
            Ui.Click(main, "mnuView" + view + "_Click");
            Assert.False(display.Visible);
        }
    }

    [Fact]
    public void StartPauseStopAndAScanOfEachProbeType()
    {
        var main = Start();
        // Started before any channel is set up, the scan updates empty displays.
        Ui.Click(main, "mnuViewBars_Click");
        Ui.Click(main, "mnuViewChart_Click");
        Press(main, "Start");
        Tick(main);
        Press(main, "Stop");
        // Probe 9 is in the second bank of 8, so its thermocouple is compensated with ambient 1.
        Configure(main, new[] { 0, 9, 16 }, f => Ui.Get<ComboBox[]>(f, "cboType")[16].SelectedIndex = (int)PROBS.RTD);

        Press(main, "Start");
        Assert.Equal("RUNNING", Setup<object>(main, "status").ToString());
        Assert.True(Ui.Get<Timer>(main, "timer").Enabled);
        Assert.False(Ui.Get<MenuItem>(main, "mnuEdit").Enabled);
        Tick(main);
        // Ambients 0 to 3 come first, then probes 0, 9 and 16. A thermocouple reads its ambient
        // plus its channel's microvolts as millidegrees and an RTD its microvolts alone, so probe
        // 16 depends on no ambient.
        Assert.Equal(new[] { 22f, 22.1f, 21.9f, 22.05f, 25f, 22.1f, 100f }, Bars(main));
        Assert.Equal(1, Ui.Get<int>(Chart(main), "_size"));

        Press(main, "Pause");
        Assert.Equal("PAUSED", Setup<object>(main, "status").ToString());
        Assert.False(Ui.Get<Timer>(main, "timer").Enabled);
        // Pause stops the timer but keeps the run, with Start enabled again; after Stop, Edit is
        // enabled again.
        Assert.True(Ui.Get<ToolBarButton>(main, "Start").Enabled);
        Press(main, "Stop");
        Assert.Equal("STOPPED", Setup<object>(main, "status").ToString());
        Assert.True(Ui.Get<MenuItem>(main, "mnuEdit").Enabled);
    }

    [Fact]
    public void OneAmbientForAllOnOtherBusesFahrenheitAndAReadErrorStops()
    {
        // Bus type 0 is PC_BUS_PCI, so one ambient serves every probe.
        Board("BRDBUSTYPE 0");
        var main = Start();
        Configure(main, new[] { 0, 9 }, f =>
        {
            Ui.Get<ComboBox>(f, "cboUnit").SelectedIndex = (int)UNIT.F;
            Value(f, "spininterval", 0);
        });
        Ui.Click(main, "mnuViewBars_Click");
        Press(main, "Start");
        Tick(main);
        float[] bars = Bars(main);
        Assert.Equal(3, bars.Length);
        Assert.Equal(22 * 1.8f + 32, bars[0], 3);
        Assert.Equal(25 * 1.8f + 32, bars[1], 3);
        // °F = °C × 1.8 + 32, so 22 gives 71.6 and 25 gives 77. Probe 9 now reads 22, compensated
        // with ambient 0 like every probe, where with four ambients it read 22.1.
        Assert.Equal(22 * 1.8f + 32, bars[2], 3);

        Board("CH17 error");
        // The next tick's read of channel 17 fails, a message is shown and answered, and logging
        // stops with the timer off and Start enabled.
        Tick(main, Ui.Ok);
        Assert.Equal("STOPPED", Setup<object>(main, "status").ToString());
        Assert.False(Ui.Get<Timer>(main, "timer").Enabled);
        Assert.True(Ui.Get<ToolBarButton>(main, "Start").Enabled);
    }

    [Fact]
    public void RecordingWritesTheHeaderThenOneRowPerScanWhileTheButtonIsDown()
    {
        var main = Start();
        Configure(main, new[] { 0, 1 }, f =>
        {
            Ui.Get<TextBox[]>(f, "txtProb")[0].Text = "A";
            Ui.Get<TextBox[]>(f, "txtProb")[1].Text = "B";
            Value(f, "spininterval", 0);
        });
        var record = Ui.Get<ToolBarButton>(main, "record");

        // Record with no data file asks for one; cancelling it lets the button up.
        record.Pushed = true;
        Press(main, "record", f => Ui.Find<Button>(f, b => b.Text == "Cancel").PerformClick(), Ui.Ok);
        Assert.False(record.Pushed);

        string name = Path.Combine(folder, "run.CSV");
        Ui.Get<SaveFileDialog>(main, "saveFileDialog1").FileName = name;
        record.Pushed = true;
        // With saveFileDialog1 preset to run.CSV, accepting it names the data file and recording
        // is armed before Start.
        Press(main, "record", Ui.Accept);
        Press(main, "Start");
        Tick(main);
        Tick(main);
        record.Pushed = false;
        // Letting the button up stops writing, so the third tick adds no row, leaving the header
        // plus two.
        Press(main, "record");
        Tick(main);
        string[] lines = File.ReadAllLines(name);
        Assert.Equal("Timestamp,Ambient 0,Ambient 1,Ambient 2,Ambient 3,A,B,", lines[0]);
        Assert.Equal(3, lines.Length);
        // After the timestamp come ambients 0 to 3, then A (probe 0) at 25 and B (probe 1) at
        // 27.5.
        Assert.EndsWith(",22,22.1,21.9,22.05,25,27.5,", lines[2]);

        // File > Add to data file appends to an existing file without a header.
        string old = Path.Combine(folder, "old.CSV");
        File.WriteAllText(old, "Timestamp,Ambient 0,Ambient 1,Ambient 2,Ambient 3,A,B,\n");
        Press(main, "Stop");
        Ui.Get<OpenFileDialog>(main, "openFileDialog1").FileName = old;
        // Accepting the open dialog makes old.CSV the data file, appended to.
        Ui.Answer(() => Ui.Click(main, "mnuFileAdd_Click"), Ui.Accept);
        record.Pushed = true;
        Press(main, "record");
        Press(main, "Start");
        Tick(main);
        lines = File.ReadAllLines(old);
        Assert.Equal(2, lines.Length);
        // The row follows the existing header line, and no second header is written.
        Assert.EndsWith(",25,27.5,", lines[1]);
    }

    /// <summary>
    /// Edit > Alarm with the digital output in the given mode and, with a server, the e-mail.
    /// </summary>
    static void Alarm(frmMain main, int mode, string smtp = null)
    {
        Ui.Answer(() => Ui.Click(main, "mnuEditAlarm_Click"), f =>
        {
            Ui.Find<CheckBox>(f, "chkDio").Checked = true;
            Value(f, "spinsn", 1001);
            Value(f, "spinport", 2);
            // Board serial 1001, port 2, bit 3; bit 3 is 1 << 3 = 8, the value seen in the port
            // writes.
            Value(f, "spinbit", 3);
            Ui.Find<ComboBox>(f, "cboMode").SelectedIndex = mode;
            Ui.Find<CheckBox>(f, "chkEmail").Checked = smtp != null;
            // With smtp null the mail box is unchecked and the server text left empty.
            Ui.Find<TextBox>(f, "txtSmtp").Text = smtp;
            Ui.Find<TextBox>(f, "txtTo").Text = "operator@localhost";
            Ui.Find<TextBox>(f, "txtFrom").Text = "logger@localhost";
            Ui.Find<TextBox>(f, "txtSubject").Text = "Temperature alarm";
            Ui.Ok(f);
        });
    }

    static void Limit(Form f, int probe, int limit, ALARM condition)
    {
        Ui.Get<NumericUpDown[]>(f, "spinAlarm")[probe].Value = limit;
        Ui.Get<CheckBox[]>(f, "chkAlarm")[probe].Checked = true;
        // cboCondition is indexed by ALARM, so OVER and UNDER must keep the item order.
        Ui.Get<ComboBox[]>(f, "cboCondition")[probe].SelectedIndex = (int)condition;
    }

    [Fact]
    public void AnAlarmSetsTheOutputAndSendsOneMailUntilAllProbesAreBack()
    {
        using (var smtp = new SmtpListener())
        {
            var main = Start();
            // Probe 0 reads 25 and probe 1 reads 27.5: only the second is over its limit.
            Configure(main, new[] { 0, 1 }, f =>
            {
                Limit(f, 0, 30, ALARM.OVER);
                Limit(f, 1, 26, ALARM.OVER);
                Value(f, "spininterval", 0);
            });
            // smtp.Server is the mail server here, so sent mails show up in smtp.Messages.
            Alarm(main, 0, smtp.Server);
            Press(main, "Start");
            Tick(main);
            Tick(main);
            // The 0 write comes before the alarm's 8, and the alarm holding over a second tick
            // adds no write and no second mail.
            Assert.Equal(new[] { "EDRE_DioWrite sn=1001 port=2 value=0", "EDRE_DioWrite sn=1001 port=2 value=8" }, DioWrites(output));
            Assert.Single(smtp.Messages);
            Assert.Contains("Subject: Temperature alarm", smtp.Messages[0]);
            // The mail names the alarming channel and its reading, 27.5.
            Assert.Contains("channel 1 ", smtp.Messages[0]);
            Assert.Contains("27.5", smtp.Messages[0]);

            Board("CH9 3000");
            // The new CH9 reading brings probe 1 back within its limit; with every probe back the
            // output returns to 0, still with one mail in all.
            Tick(main);
            Assert.Equal("EDRE_DioWrite sn=1001 port=2 value=0", DioWrites(output).Last());
            Assert.Single(smtp.Messages);
        }
    }

    [Fact]
    public void UnderLimitsAndTheInvertedAndPulseOutputModes()
    {
        var main = Start();
        Configure(main, new[] { 0 }, f =>
        {
            // Probe 0 reads 25, under 30, so it is in alarm at every scan.
            Limit(f, 0, 30, ALARM.UNDER);
            Value(f, "spininterval", 0);
        });
        Press(main, "Start");
        // Mode 1 clears the port on alarm and sets the bit on reset; mode 2 pulses the bit.
        Alarm(main, 1);
        Tick(main);
        Alarm(main, 2);
        Tick(main);
        // Traced: saving mode 1 writes its idle state 8 and the tick's alarm clears the port to 0;
        // saving mode 2 writes 0, and the tick's alarm pulses 8 then 0.
        Assert.Equal(new[] { "value=8", "value=0", "value=0", "value=8", "value=0" },
            DioWrites(output).Select(l => l.Substring(l.IndexOf("value="))).ToArray());
    }

    [Fact]
    public void SavedConfigLoadsBackToTheSameSettings()
    {
        var main = Start();
        Configure(main, new[] { 2 }, f =>
        {
            Ui.Get<TextBox[]>(f, "txtProb")[2].Text = "Kiln";
            Ui.Get<ComboBox[]>(f, "cboType")[2].SelectedIndex = (int)PROBS.TYPE_K;
            Ui.Get<ComboBox[]>(f, "cboColor")[2].SelectedItem = "Blue";
            Limit(f, 2, 500, ALARM.UNDER);
            Ui.Get<ComboBox>(f, "cboUnit").SelectedIndex = (int)UNIT.F;
            Value(f, "spininterval", 5);
        });
        Ui.Answer(() => Ui.Click(main, "mnuEditBar_Click"), f => { Value(f, "spinmax", 300); Value(f, "spinmin", -10); Ui.Find<CheckBox>(f, "checkBox1").Checked = true; Ui.Ok(f); });
        Ui.Answer(() => Ui.Click(main, "mnuEditChart_Click"), f => { Value(f, "spinwidth", 80); Value(f, "spinmax", 200); Value(f, "spinmin", 10); Ui.Ok(f); });
        Ui.Click(main, "mnuViewChart_Click");
        Alarm(main, 2, "127.0.0.1:25");

        string name = Path.Combine(folder, "setup.TM2");
        Ui.Get<SaveFileDialog>(main, "saveFileDialog1").FileName = name;
        // Accepting the preset save dialog writes the whole setup to setup.TM2.
        Ui.Answer(() => Ui.Click(main, "mnuFileSaveAs_Click"), Ui.Accept);

        var loaded = Start();
        Ui.Get<OpenFileDialog>(loaded, "openFileDialog1").FileName = name;
        Ui.Answer(() => Ui.Click(loaded, "mnuFileLoad_Click"), Ui.Accept);
        // A second form loads the file; channels, bar and chart settings, scan interval, unit and
        // alarm setup must all compare equal.
        Assert.Equal(Channels(main), Channels(loaded));
        foreach (string field in new[] { "bardisplay", "chartdisplay", "ScanInterval", "unittype" })
        {
            Assert.Equal(Setup<object>(main, field), Setup<object>(loaded, field));
        }
        Assert.Equal(Ui.Get<ALARMSETUP>(main, "_alarmsetup"), Ui.Get<ALARMSETUP>(loaded, "_alarmsetup"));
        // The bar display is rebuilt on load, and probe 2's label is its name followed by its
        // number.
        Assert.Equal("Kiln (2)", Ui.Get<Form>(loaded, "_barDisplay").Controls.OfType<Label>().Last().Text);

        // File > Save writes to the file it was loaded from.
        Ui.Get<CHANNEL[]>(Ui.Get<object>(loaded, "_setup"), "channels")[3].active = true;
        Ui.Click(loaded, "mnuFileSave_Click");
        // Start(name) loads the file through the constructor, showing that File > Save wrote the
        // changed channel 3 back to setup.TM2.
        Assert.True(Channels(Start(name))[3].active);

        // A setup that cannot be written says so.
        typeof(frmMain).GetField("_configfilename", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loaded, folder);
        // Aiming _configfilename at a folder makes the write fail, and exactly one message, this
        // one, is shown.
        Assert.Equal(new[] { "Fail to save setup." }, Ui.Answer(() => Ui.Click(loaded, "mnuFileSave_Click"), Ui.Ok));
    }

    frmMain Start(string config)
    {
        // Loads config as Main does when given a file on the command line.
        var main = new frmMain(config);
        Start(main);
        return main;
    }
}
