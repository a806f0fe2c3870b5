/*
 * Lets a WPF label be dragged inside a native window. Attach wraps the control in a WinForms
 * ElementHost, reparents that host into the window hWnd and places it from the bound Seat's
 * fractional location. Every host move writes the position back to the Seat, MeasureOverride keeps
 * the host sized to the content, and Detach disposes the host.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using GarsaLix.Integration;
using System.Windows.Input;
using Maths = System.Math;
using System.Windows.Forms.Integration;
using GarsaLix.InteropServices;
using Point = System.Drawing.Point;
using Size = System.Windows.Size;

namespace GarsaLix.Wpf
{
    /// <summary>
    /// Interaction logic for HudLabel.xaml
    /// </summary>
    public partial class HudLabel : UserControl
    {
        public HudLabel()
        {
            InitializeComponent();
        }

        private bool _drag;
        private Point _startPoint;
        private IntPtr _hWnd;
        private ElementHost _eHost;

        private void Mouse_Down(object sender, MouseEventArgs e)
        {
            _drag = true;
            CaptureMouse();
            _startPoint = new Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
        }

        private void Mouse_Move(object sender, MouseEventArgs e)
        {
            if (_drag)
            {
                var newPoint = new Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y);
                // Shifts the host by how far the pointer has moved from the grab point: a grab at
                // (5,5), the pointer now at (15,8) and the host at (100,50) give (110,53).
                var newLocation = new Point(
                      (newPoint.X - _startPoint.X) + _eHost.Location.X
                    , (newPoint.Y - _startPoint.Y) + _eHost.Location.Y
                );

                var tableRect = NativeMethods.GetClientRect(_hWnd) ?? Rectangle.Empty;
                if (tableRect.IsEmpty)
                    return;

                // Accepts the move only while more than 10 pixels of the host overlap the client
                // area; with Right 800 and a width of 120, X must lie strictly between -110 and
                // 790.
                if (newLocation.X + _eHost.Size.Width > 10 && newLocation.X < tableRect.Right - 10)
                    if (newLocation.Y + _eHost.Size.Height > 10 && newLocation.Y < tableRect.Bottom - 10)
                        _eHost.Location = newLocation;
            }
        }

        private void Mouse_Up(object sender, MouseEventArgs e)
        {
            _drag = false;
            ReleaseMouseCapture();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Measures against a fixed 999 by 999 limit instead of the offered space, then scales
            // the result by DisplayExtensions.Dpi and rounds up to size the host, so a width of
            // 100.4 at a scale of 1.25 becomes 126.
            var sizeInfo = base.MeasureOverride(new Size(999.0, 999.0));

            var host = _eHost;
            if (host != null)
            {
                var dpi = DisplayExtensions.Dpi;
                var size = new System.Drawing.Size(
                    (int)Maths.Ceiling(sizeInfo.Width * dpi.X),
                    (int)Maths.Ceiling(sizeInfo.Height * dpi.Y)
                );
                host.Size = size;
            }
            return sizeInfo;
        }

        public void Attach(IntPtr hWnd)
        {
            var host = new ElementHost
            {
                Size = new System.Drawing.Size(4, 4)
            };
            _eHost = host;
            _hWnd = hWnd;
            if (NativeMethods.SetParent(host.Handle, _hWnd) == IntPtr.Zero)
                Console.WriteLine(Marshal.GetLastWin32Error());

            // DataContext must already be a Seat here. Its location is a fraction of the client
            // area, so (0.25, 0.5) on an 800 by 600 client places the host at (200, 300).
            var seat = (Seat)base.DataContext;
            var location = seat.Location;
            var tableRect = NativeMethods.GetClientRect(_hWnd) ?? Rectangle.Empty;
            
            host.Location = new Point(
                  (int)(location.X * tableRect.Right)
                , (int)(location.Y * tableRect.Bottom)
            );

            host.LocationChanged += (s, e) =>
            {
                var hostLocation = host.Location;
                tableRect = NativeMethods.GetClientRect(_hWnd) ?? Rectangle.Empty;
                seat.Location = new PointF(
                    (float)hostLocation.X / (float)tableRect.Right,
                    (float)hostLocation.Y / (float)tableRect.Bottom
                    );
            };

            host.Child = this;
        }

        public void Detach()
        {
            var host = _eHost;
            if (host != null && host.IsHandleCreated && !host.IsDisposed)
            {
                // Disposal is marshalled onto the host's own thread, and clearing _eHost afterward
                // stops MeasureOverride from resizing a disposed host.
                host.Invoke(new Action(() =>
                {
                    host.Child = null;
                    host.Dispose();
                }));
                _eHost = null;
            }
        }

    }
}
