/*
 * Loads one machine.prefs XML file and exposes four of its settings as properties. The constructor
 * finds each setting's Value attribute once and keeps a reference to it. Setters therefore edit
 * the loaded document in place, and nothing reaches disk until Save writes the whole document back
 * to the same path.
 */
namespace GarsaLix.Integration.FullTilt
{
        using System;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Xml.Linq;

    public class FtpMachinePref
    {
        private string _path;
        private XDocument _xDoc;
        /// <summary>
        /// Taken from the root element, so lookups match whatever namespace the file declares.
        /// </summary>
        private readonly XNamespace _ns;

        private XAttribute _historyEnabled;
        private XAttribute _historyLang;
        private XAttribute _savedHistoryDir;

        private XAttribute _chatAttached;

        public string Path { get { return _path; }
                             private set { _path = value; } }

        public bool HistoryEnabled
        {
            get
            {
                bool b = false;
                // Unparseable text, such as "1" or an empty value, reads as false; the setter
                // writes "true" or "false".
                bool.TryParse(this._historyEnabled.Value, out b);
                return b;
            }
            set { this._historyEnabled.SetValue(value.ToString().ToLower()); }
        }

        public bool HistoryLanguageEnglish
        {
            // "0" reads as English; any other code reads as not English.
            get { return this._historyLang.Value == "0"; }
            set
            {
                // Setting false leaves the stored code unchanged; only true writes "0".
                if (value)
                {
                    this._historyLang.SetValue("0");
                }
            }
        }

        public string SavedHistoryDirectory
        {
            get { return this._savedHistoryDir.Value; }
            set
            {
                // Null is rejected; an empty string is allowed, and the manager treats it as
                // unset.
                Contract.Requires<ArgumentNullException>(value != null);
                this._savedHistoryDir.SetValue(value);
            }
        }

        public bool ChatAttached
        {
            get { bool v = false; bool.TryParse(this._chatAttached.Value, out v); return v; }
            set { this._chatAttached.SetValue(value.ToString().ToLower()); }
        }

        public FtpMachinePref(string path)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(path));
            this.Path = path;

            this._xDoc = XDocument.Load(this.Path);
            this._ns = this._xDoc.Root.Name.Namespace;


            // Each setting is found by tag plus the Name of its parent and grandparent, e.g. a
            // BOOL under Enable under LastHand. First throws InvalidOperationException if nothing
            // matches, which aborts construction.
            var try1 = _xDoc.Descendants(_ns + "BOOL").Where(c => (string)c.Parent.Attribute("Name") == "Enable" && (string)c.Parent.Parent.Attribute("Name") == "LastHand").Select(c => c.Attribute("Value"));
            this._historyEnabled = try1.First();
            var t2 = _xDoc.Descendants(_ns + "DWORD").Where(c => (string)c.Parent.Attribute("Name") == "HandHistory" && (string)c.Parent.Parent.Attribute("Name") == "Language").Select(c => c.Attribute("Value"));
            this._historyLang = t2.First();
            var t3 = _xDoc.Descendants(_ns + "WSTRING").Where(c => (string)c.Parent.Attribute("Name") == "Path" && (string)c.Parent.Parent.Attribute("Name") == "LastHand").Select(c => c.Attribute("Value"));
            this._savedHistoryDir = t3.First();


            var t4 = _xDoc.Descendants(_ns + "BOOL").Where(c => (string)c.Parent.Attribute("Name") == "Attached" && (string)c.Parent.Parent.Attribute("Name") == "Chat").Select(c => c.Attribute("Value"));
            this._chatAttached = t4.First();
        }

        public void Save()
        {
            // Writes the whole loaded document, so edits other programs made to the file after
            // construction are overwritten.
            this._xDoc.Save(this.Path);
        }
    }
}
