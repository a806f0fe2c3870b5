using System;
using System.IO;
using GarsaLix.Licensing;

namespace GarsaLix.Integration
{
    /// <summary>
    /// Watches a poker client's hand-history folder and hands every hand-history file written there
    /// to OnParseFile, on a thread-pool thread.
    /// </summary>
    public abstract class HistoryFolderMonitor
    {
        private readonly GarsaLixApplication _app;
        private readonly ReadOnlyPokerTableCollection _tables;
        private readonly FileSystemWatcher _watcher;

        /// <summary>
        /// The folder is created when the client has not written to it yet; that can throw
        /// UnauthorizedAccessException.
        /// </summary>
        protected HistoryFolderMonitor(GarsaLixApplication app, ReadOnlyPokerTableCollection tables, string folder)
        {
            _app = app;
            _tables = tables;

            Directory.CreateDirectory(folder);
            _watcher = new FileSystemWatcher(folder, "*.txt");
            _watcher.NotifyFilter = NotifyFilters.LastWrite;
            _watcher.Changed += (s, e) => OnParseFile(e.FullPath);
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Gets the tables of the room whose hands are written to the folder.
        /// </summary>
        protected ReadOnlyPokerTableCollection Tables
        {
            get { return _tables; }
        }

        /// <summary>
        /// Gets the application's current license manager.
        /// </summary>
        protected LicenseManager LicenseManager
        {
            get { return _app == null ? null : _app.LicenseManager; }
        }

        protected abstract void OnParseFile(string path);
    }
}
