using System;
using System.Drawing;
using System.Windows.Forms;
using EDRE;
using FileCSV;
using TempBar;
using EagleChart;
using EDRE.ESERIES;
using System.Timers;

namespace TemperatureLogger
{
    public struct CHANNEL
    {
        public bool active;
        public String prob;
        public PROBS probtype;
        public Color color;
        public int alarm;
        public bool alarmactive;
        public ALARM alarmcondition;

        /// <summary>
        /// The argument is ignored. It exists only so a struct constructor can set every field to a
        /// usable default.
        /// </summary>
        public CHANNEL(bool ac)
        {
            active = false;
            prob = "Prob";
            probtype = PROBS.TYPE_J;
            color = Color.Red;
            alarm = 0;
            alarmactive = false;
            alarmcondition = ALARM.OVER;
        }
    }

    internal struct SETUP
    {
        public STATUS status;
        public bool record;
        public BAR bardisplay;
        public CHART chartdisplay;
        public long ScanInterval;
        public UNIT unittype;
        public CHANNEL[] channels;

        /// <summary>
        /// The constructor must assign every field. That is why the chart and bar settings are set
        /// one member at a time.
        /// </summary>
        public SETUP(bool rec)
        {
            record = rec;
			chartdisplay.active = false;
			chartdisplay.max = 100;
			chartdisplay.min = 0;
			chartdisplay.autoscale = false;
			chartdisplay.width = 50;
			bardisplay.active = false;
			bardisplay.autoscale = false;
			bardisplay.max = 100;
			bardisplay.min = 0;
			status = STATUS.STOPPED;
            // These 32 entries hold default struct values, not the CHANNEL(bool) defaults, so prob
            // is null and active is false until each one is filled in.
            channels = new CHANNEL[32];
            ScanInterval = 10;
            unittype = UNIT.C;
        }
    }
}
