// Stand-in for the data-acquisition board and its driver (namespace EDRE), which can't be had
// here. It holds only the members the temperature logger calls, and reads the board from a small
// text file named by the environment variable EDRE_BOARD (see board.txt). The sensor conversions
// are linear, not the real sensor tables.
using System;
using EDRE.ESERIES;

namespace EDRE
{
    /// <summary>
    /// What EDRE_Query can be asked. Each name is also the key of its answer in the board file.
    /// </summary>
    public enum QUERY
    {
        APINUMDEV,      // number of boards
        BRDSERIALNO,    // serial number of board number param
        ADNUMTMP,       // number of temperature channels
        ADNUMCHAN,      // number of A/D channels in all
        BRDBUSTYPE,     // bus type, one of BOARDTYPE
        ADAMBCHAN       // A/D channel of ambient sensor number param
    }

    /// <summary>
    /// Bus types answered by QUERY.BRDBUSTYPE.
    /// </summary>
    public static class BOARDTYPE
    {
        public const int PC_BUS_PCI = 0;
        public const int PC_BUS_USB = 1;
        public const int PC_BUS_WRL = 2;
        public const int PC_BUS_SER = 3;
        public const int PC_BUS_ETH = 4;
    }

    /// <summary>
    /// Driver calls.
    /// </summary>
    public static class API
    {
        /// <summary>
        /// Answers a query from the board file; with no board every answer is 0. Ambient sensor i
        /// is on the channel of sensor 0 plus i.
        /// </summary>
        public static int EDRE_Query(int sn, QUERY query, int param)
        {
            int answer = Board.Number(query.ToString());
            if (query == QUERY.ADAMBCHAN)
            {
                answer += param;
            }
            return answer;
        }

        /// <summary>
        /// Reads one A/D channel in microvolts into value. A channel listed as "error" fails with
        /// a negative return; a channel not listed reads 0.
        /// </summary>
        public static int EDRE_ADSingle(int sn, int channel, int gain, int range, ref int value)
        {
            if (Board.Value("CH" + channel.ToString()) == "error")
            {
                return -1;
            }
            value = Board.Number("CH" + channel.ToString());
            return 0;
        }

        /// <summary>
        /// Ambient (cold junction) temperature in millidegrees C: one millidegree per microvolt.
        /// </summary>
        public static int EDRE_CalcCJCmC(int uV)
        {
            return uV;
        }

        /// <summary>
        /// Thermocouple temperature in millidegrees C: the ambient plus one millidegree per
        /// microvolt, whatever the probe type.
        /// </summary>
        public static int EDRE_CalcTCmC(int probtype, int uV, int cjc_mC)
        {
            return cjc_mC + uV;
        }

        /// <summary>
        /// RTD temperature in millidegrees C: one millidegree per microvolt.
        /// </summary>
        public static int EDRE_CalcRTDmC(int uV)
        {
            return uV;
        }

        /// <summary>
        /// Writes a digital output port; the stand-in prints what would be written.
        /// </summary>
        public static int EDRE_DioWrite(int sn, int port, int value)
        {
            Console.WriteLine("EDRE_DioWrite sn=" + sn + " port=" + port + " value=" + value);
            return 0;
        }
    }

    /// <summary>
    /// Board selection and naming.
    /// </summary>
    public class EDREApi
    {
        private int _serialNumber;

        public int SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        /// <summary>
        /// The board's name, from the NAME line of the board file.
        /// </summary>
        public string StrBoardName()
        {
            string name = Board.Value("NAME");
            return name == null ? "" : name;
        }

        /// <summary>
        /// The real driver lets the user pick one of several boards; the stand-in picks board 0.
        /// </summary>
        public void SelectDialog()
        {
            _serialNumber = API.EDRE_Query(0, QUERY.BRDSERIALNO, 0);
        }
    }
}

namespace EDRE.ESERIES
{
    /// <summary>
    /// The stand-in's board: one "KEY value" per line of the file named by EDRE_BOARD, read
    /// afresh at each call so that readings can be changed while a program runs.
    /// </summary>
    internal static class Board
    {
        public static string Value(string key)
        {
            string path = Environment.GetEnvironmentVariable("EDRE_BOARD");
            if (String.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                return null;
            }
            foreach (string line in System.IO.File.ReadAllLines(path))
            {
                string[] part = line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (part.Length == 2 && part[0] == key)
                {
                    return part[1].Trim();
                }
            }
            return null;
        }

        public static int Number(string key)
        {
            int n;
            return Int32.TryParse(Value(key), out n) ? n : 0;
        }
    }
}
