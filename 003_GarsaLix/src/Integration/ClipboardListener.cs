using System;
using System.Windows.Forms;
using GarsaLix.InteropServices;

namespace GarsaLix.Integration
{
    /// <summary>
    /// A hidden window that is told of every clipboard change (WM_CLIPBOARDUPDATE) and raises
    /// ClipboardChanged on the thread that created it.
    /// </summary>
    public class ClipboardListener : Form
    {
        public event EventHandler ClipboardChanged;

        public ClipboardListener()
        {
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            Opacity = 0;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            NativeMethods.AddClipboardFormatListener(Handle);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            NativeMethods.RemoveClipboardFormatListener(Handle);
            base.OnHandleDestroyed(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_CLIPBOARDUPDATE)
            {
                var handler = ClipboardChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            base.WndProc(ref m);
        }
    }
}
