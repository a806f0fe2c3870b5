/*
 * Moves a window to the screen origin when DisplayExtensions reports that its bounds are not
 * within the working area.
 */
using System.Windows;

namespace GarsaLix.Wpf.Linq {
    public static class WindowExtensions {
        public static void EnsureIsInWorkingArea(this Window window) {
            // An unset (NaN) Width or Height falls back to the measured DesiredSize.
            var width = !double.IsNaN(window.Width) ? window.Width : window.DesiredSize.Width;
            var height = !double.IsNaN(window.Height) ? window.Height : window.DesiredSize.Height;

            if (!DisplayExtensions.IsInWorkingArea(
                    window.Left,
                    window.Top,
                    width,
                    height)) {
                // it's not in the working area; reset the position.
                window.Left = 0;
                window.Top = 0;
            }
        }
    }
}
