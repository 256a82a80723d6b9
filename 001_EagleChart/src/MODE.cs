/*
 * Names three modes as values of one enum.
 */
using System.Windows.Forms;

namespace EagleChart
{
    public enum MODE
    {
        /// <summary>
        /// Recorder has value 0, so default(MODE) is Recorder.
        /// </summary>
        Recorder,
        Scope,
        XScope
    }
}
