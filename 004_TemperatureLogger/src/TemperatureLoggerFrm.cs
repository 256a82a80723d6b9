using System;
using System.Drawing;
using System.Windows.Forms;
using EDRE;
using FileCSV;
using TempBar;
using EagleChart;
using EDRE.ESERIES;
using System.Timers;
using System.Net.Mail;

namespace TemperatureLogger
{
    /// <summary>
    /// Probe types. Every type ordered before RTD is a thermocouple, and its value is the type
    /// number that EDRE_CalcTCmC takes.
    /// </summary>
    public enum PROBS { TYPE_J, TYPE_K, TYPE_N, TYPE_R, TYPE_S, TYPE_T, TYPE_B, TYPE_C, TYPE_E, RTD }

    public enum ALARM { OVER, UNDER }

    internal enum STATUS { RUNNING, STOPPED, PAUSED }

    public enum UNIT { C, F }

    /// <summary>
    /// Bar display settings.
    /// </summary>
    internal struct BAR
    {
        public bool active;
        public bool autoscale;
        public int max;
        public int min;
    }

    /// <summary>
    /// Chart display settings of the logger, not the EagleChart control's own CHART.
    /// </summary>
    internal struct CHART
    {
        public bool active;
        public int max;
        public int min;
        public bool autoscale;
        public int width;
    }

    /// <summary>
    /// Alarm outputs: a bit of a digital output port and an e-mail.
    /// </summary>
    public struct ALARMSETUP
    {
        public bool doactive;
        public int sn;
        public int port;
        public int channel;
        public int portout;     //output mode: 0 set on alarm, 1 clear on alarm, 2 pulse
        public bool emailactive;
        public string smtp;     //SMTP server, host or host:port
        public string to;
        public string from;
        public string subject;
    }

    /// <summary>
    /// The alarm e-mail.
    /// </summary>
    internal class Settings
    {
        private string _smtp;
        private string _to;
        private string _subject;
        private string _from;

        public Settings(string smtp, string to, string subject, string from)
        {
            _smtp = smtp;
            _to = to;
            _subject = subject;
            _from = from;
        }

        /// <summary>
        /// Sends message through the SMTP server; any failure returns false.
        /// </summary>
        public bool Sendmail(string message)
        {
            try
            {
                string[] server = _smtp.Split(':');
                using (SmtpClient client = new SmtpClient(server[0]))
                using (MailMessage mail = new MailMessage(_from, _to, _subject, message))
                {
                    if (server.Length > 1)
                    {
                        client.Port = Int32.Parse(server[1]);
                    }
                    client.Send(mail);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }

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
