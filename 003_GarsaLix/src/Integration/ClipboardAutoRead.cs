using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GarsaLix.InteropServices;

namespace GarsaLix.Integration
{
    /// <summary>
    /// Reads a table window's dealer chat by copying it through the clipboard (select all, copy)
    /// and returning the lines that are new since the last read.
    /// </summary>
    public class ClipboardAutoRead : AutoRead, IDisposable
    {
        static readonly TimeSpan CopyTimeout = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// The chat lines of the last read; null until the first read after Initialize.
        /// </summary>
        private string[] _lines;
        private bool _disposed;

        public ClipboardAutoRead(IntPtr hwnd)
            : base(hwnd)
        {
        }

        public override string GetTitle()
        {
            if (!NativeMethods.IsWindow(Handle))
                return "err";
            return NativeMethods.GetText(Handle);
        }

        /// <summary>
        /// The next read only notes where the chat stands, so lines from before this call are never
        /// returned.
        /// </summary>
        public override bool Initialize()
        {
            _lines = null;
            return NativeMethods.IsWindow(Handle);
        }

        public override string GetDealerMessage()
        {
            if (_disposed || !NativeMethods.IsWindow(Handle))
                return "err";

            string text;
            if (!TryCopyChat(out text))
                return "";

            var lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            var seen = _lines;
            _lines = lines;
            if (seen == null)
                return "";
            return String.Join("\r\n", NewLines(seen, lines));
        }

        /// <summary>
        /// The chat keeps a limited number of lines: old ones drop off the top as new ones come at
        /// the bottom. The new lines follow the longest tail of the last read that begins the
        /// current one; with no such tail every line is new.
        /// </summary>
        static IEnumerable<string> NewLines(string[] seen, string[] lines)
        {
            for (int skip = 0; skip < seen.Length; skip++)
            {
                int overlap = seen.Length - skip;
                if (overlap <= lines.Length && Enumerable.Range(0, overlap).All(i => seen[skip + i] == lines[i]))
                    return lines.Skip(overlap);
            }
            return lines;
        }

        /// <summary>
        /// The copy keys go to the foreground window, so the chat is copied only while this table is
        /// the active window of the foreground thread.
        /// </summary>
        bool TryCopyChat(out string text)
        {
            var info = new GUITHREADINFO();
            info.cbSize = Marshal.SizeOf(typeof(GUITHREADINFO));
            if (!NativeMethods.GetGUIThreadInfo(0, ref info) || info.hwndActive != Handle)
            {
                text = null;
                return false;
            }

            text = ThreadedClipboard.GetNextText(SendCopyKeys, CopyTimeout);
            return true;
        }

        static void SendCopyKeys()
        {
            var inputs = new INPUT32[] {
                Key(NativeMethods.VK_CONTROL, 0),
                Key('A', 0), Key('A', NativeMethods.KEYEVENTF_KEYUP),
                Key('C', 0), Key('C', NativeMethods.KEYEVENTF_KEYUP),
                Key(NativeMethods.VK_CONTROL, NativeMethods.KEYEVENTF_KEYUP) };
            NativeMethods.SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(INPUT32)));
        }

        static INPUT32 Key(ushort virtualKey, uint flags)
        {
            var input = new INPUT32();
            input.type = NativeMethods.INPUT_KEYBOARD;
            input.ki.wVk = virtualKey;
            input.ki.dwFlags = flags;
            return input;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
