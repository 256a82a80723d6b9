using System.Drawing;

namespace EagleChart
{
    //
    //the chart structure contains all properties that can be changed.
    //
    public struct CHART
    {
        /// <summary>
        /// Only this constructor fills the fields; new CHART() or default(CHART) leaves both arrays
        /// null and every number zero.
        /// </summary>
        public CHART(int num)
        {
            //default value
            chartwidth = 50;
            bordercolor = Color.Black;
            outerbordercolor = SystemColors.ControlDark;
            backcolor = SystemColors.Control;
            chartbackcolor = SystemColors.Control;
            title = "Eagle Chart";
            XCaption = "";
            YCaption = "";
            borderwidth = 20;
            topspace = 20;
            bottomspace = 20;
            leftspace = 50;
            rightspace = 15;
            maxx = 100;
            minx = 0;
            maxy = 100;
            miny = 0;
            autosize = false;
            autosizewidth = false;
            numchan = num;
            mode = MODE.Recorder;
            // Both arrays always hold 32 entries whatever num is, so only channels 0 to 31 have a
            // colour and a visibility flag.
            chancolor = new Color[32];
            visible = new bool[32];
            for (int i = 0; i < 32; i++)
            {
                chancolor[i] = Color.Red;
                visible[i] = true;
            }
        }

        public int chartwidth;    //the effective width of plot surface to the left
        public string title;			//Chart Title
        public string XCaption;		//Caption used at the bottom of the chart
        public string YCaption;		//Caption used at the left of the chart
        public int borderwidth;		//SPace for left caption & bottom caption & title
        public int topspace;		    //Top space
        public int bottomspace;		//Bottom Space
        public int leftspace;		    //Left Space
        public int rightspace;		//Right Space
        public int maxx;				//Maximum X value when Mode.FixedRange
        public int minx;				//Minimum X value when Mode.FixedRange
        public float maxy;				//Maximum Y value when Mode.FixedRange
        public float miny;				//Minimum Y value when Mode.FixedRange
        public bool autosize;			//Auto size x-axis to fit chart size
        public bool autosizewidth;	//Auto size x-axis to fit chart width
        public int numchan;			//Number of channels
        /// <summary>
        /// Arrays are references, so a copy of a CHART shares its visible and chancolor arrays with
        /// the original.
        /// </summary>
        public bool[] visible;			//Channels visible
        public Color[] chancolor;		//Color of each channel
        public Color backcolor;		//Background color of the control
        public Color chartbackcolor;	//Background color of the plotting area
        public Color bordercolor;    //Color of the Border
        public Color outerbordercolor;   //Color of the outer Border
        public MODE mode;				//Mode of chart - See MODE enum
    }
}
