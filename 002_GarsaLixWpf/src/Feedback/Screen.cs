/*
 * Plain copy of a Windows Forms screen's properties with settable members, so display details can
 * be carried in a feedback report.
 */
#region
using System.Drawing;
using System.Linq;

#endregion

namespace GarsaLix.Wpf.Feedback
{
    public class Screen
    {
        public static Screen[] AllScreens
        {
            // Each read queries the current screens and builds a new array, so the result reflects
            // the displays at that moment.
            get { return System.Windows.Forms.Screen.AllScreens.Select(screen => Create(screen)).ToArray(); }
        }

        public static Screen Create(System.Windows.Forms.Screen screen)
        {
            return new Screen
                   {
                       BitsPerPixel = screen.BitsPerPixel,
                       Bounds = screen.Bounds,
                       DeviceName = screen.DeviceName,
                       Primary = screen.Primary,
                       WorkingArea = screen.WorkingArea
                   };
        }

        public int BitsPerPixel { get; set; }
        public Rectangle Bounds { get; set; }
        public string DeviceName { get; set; }
        public bool Primary { get; set; }
        public Rectangle WorkingArea { get; set; }
    }
}
