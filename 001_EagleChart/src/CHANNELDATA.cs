namespace EagleChart
{
    //
    //Arrays of CHANNELDATA is the private buffer. its size will be increased as data is added
    //
    internal struct CHANNELDATA
    {
        /// <summary>
        /// The buffer holds exactly size values; default(CHANNELDATA) leaves it null.
        /// </summary>
        public CHANNELDATA(int size)
        {
            buffer = new float[size];
        }
        public float[] buffer;			//Data Values
    }
}
