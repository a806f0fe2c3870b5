/*
 * Holds a screen list and a processor count; CreateStandard fills both from Screen.AllScreens and
 * Environment.ProcessorCount at the moment it is called.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace GarsaLix.Wpf.Feedback
{
    public class HardwareInformation
    {
        public static HardwareInformation CreateStandard()
        {
            return new HardwareInformation
            {
                Screens = Screen.AllScreens,
                NumberOfProcessors = Environment.ProcessorCount,
            };
        }

        public Screen[] Screens { get; set; }
        public int NumberOfProcessors { get; set; }
    }
}
