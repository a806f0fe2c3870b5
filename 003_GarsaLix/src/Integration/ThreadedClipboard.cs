/*
 * Runs all clipboard work on one dedicated STA background thread with its own dispatcher, created
 * once in the static constructor. Callers move work onto that thread through Invoke, which
 * rethrows failures wrapped in TargetInvocationException. A hidden listener window is created
 * lazily on that thread the first time Changed gets a handler, and GetNextText uses it to wait for
 * the clipboard to change after running a caller's action.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Clipboard = System.Windows.Clipboard;

namespace GarsaLix.Integration
{
    public class ThreadedClipboard
    {
        static object sync = new object();
        static ClipboardListener ClipboardListener;
        static Thread DispatchThread;
        static Dispatcher ClipboardDispatcher;
        static EventHandler _Changed;

        static ThreadedClipboard()
        {
            using (var ready = new ManualResetEvent(false))
            {
                DispatchThread = new Thread(() =>
                {
                    // Touching CurrentDispatcher creates the thread's dispatcher before ready is
                    // set, so Dispatcher.FromThread below finds it.
                    Dispatcher.CurrentDispatcher.ToString(); ready.Set();
                    Dispatcher.Run();
                });
                DispatchThread.Name = "Clipboard Dispatcher";
                DispatchThread.SetApartmentState(ApartmentState.STA);
                DispatchThread.IsBackground = true;
                DispatchThread.Start();
                ready.WaitOne();
            }

            ClipboardDispatcher = Dispatcher.FromThread(DispatchThread);
        }

        static void LoadListener()
        {
            ClipboardListener = new ClipboardListener();
            ClipboardListener.Show();
            ClipboardListener.Hide();
            ClipboardListener.ClipboardChanged += new EventHandler(ClipboardListener_Changed);
        }

        /// <summary>
        /// Double-checked under sync so that only one listener is created even when several threads
        /// subscribe at once.
        /// </summary>
        static ClipboardListener Listener { get { if (ClipboardListener == null) lock (sync) if (ClipboardListener == null) Invoke(LoadListener); return ClipboardListener; } }

        static void ClipboardListener_Changed(object sender, EventArgs e) { OnChanged(e); }

        static void OnChanged(EventArgs e) { var handler = _Changed; if (handler != null) handler(null, e); }
        /// <summary>
        /// Reading Listener makes sure the listener exists before a handler is added; removing a
        /// handler does not tear it down.
        /// </summary>
        public static event EventHandler Changed { add { var listener = Listener; _Changed += value; } remove { _Changed -= value; } }

        protected static void Invoke(Action action)
        {
            Exception exception = null;
            ClipboardDispatcher.Invoke(new Action(() =>
            {
                try { action(); }
                catch (Exception e) { exception = e; }
            }));

            if (exception != null)
                throw new System.Reflection.TargetInvocationException(exception);
        }

        public static string GetText()
        {
            var text = "";
            // COM errors, such as the clipboard being held by another process, give an empty
            // string instead of an exception.
            Invoke(() => { try { text = Clipboard.GetText(); } catch (COMException) { text = ""; } });
            return text ?? "";
        }

        public static string GetNextText(Action action, TimeSpan timeout)
        {
            // Locking on the listener lets only one GetNextText run at a time, so one caller's
            // change event cannot satisfy another caller's wait. If no change arrives within the
            // timeout, the current clipboard text is returned anyway.
            lock (Listener)
            {
                var text = "";
                using (var wait = new ManualResetEvent(false))
                {
                    EventHandler Listener = (s, e) => { text = GetText(); wait.Set(); };
                    Changed += Listener;
                    try { action(); if (!wait.WaitOne(timeout)) text = GetText(); }
                    finally { Changed -= Listener; }
                }

                return text ?? "";
            }
        }
    }
}
