/*
 * Reads three chat settings from one user.prefs XML file, finding each by element tag and the Name
 * attributes of its ancestors. After construction the properties are plain values, so changes stay
 * in memory until Save. ChatLanguageEnglish is never written back to the file.
 */
namespace GarsaLix.Integration.FullTilt
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Xml.Linq;

    using GarsaLix;

    /// <summary>
    /// Reads chat settings from user.prefs into plain properties once, at construction; Save
    /// writes the detachable-chat and filter settings back.
    /// </summary>
    public class FtpUserPref
    {
        private string _path;
        private XDocument _xDoc;
        private readonly XNamespace _ns;
        private XAttribute _detachableChat;
        private XAttribute _chatFilter;

        public string Path { get { return _path; }
                             private set { _path = value; } }

        public bool DetachableChat { get; set; }

        public bool ChatLanguageEnglish { get; set; }

        public bool ChatFilterEverything { get; set; }

        public FtpUserPref(string path)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(path));
            this.Path = path;

            this._xDoc = XDocument.Load(this.Path);
            this._ns = this._xDoc.Root.Name.Namespace;

            var try1 = _xDoc.Descendants(_ns + "BOOL").Where(c => (string)c.Parent.Attribute("Name") == "DetachableChat" && (string)c.Parent.Parent.Attribute("Name") == "Chat").Select(c => c.Attribute("Value"));
            var try1Attr = try1.First();
            this._detachableChat = try1Attr;
            // Only "1" reads as detachable; any other value reads as false.
            this.DetachableChat = try1Attr.Value == "1";

            var try2 = _xDoc.Descendants(_ns + "DWORD").Where(c => (string)c.Parent.Attribute("Name") == "Language" && (string)c.Parent.Parent.Attribute("Name") == "Chat");
            var try2Attr = try2.First().Attribute("Value");
            // Only "0" reads as English.
            this.ChatLanguageEnglish = try2Attr.Value == "0";

            // The filter is searched three levels deep, under Filter in Chat in Tournament, so a
            // chat filter elsewhere in the file is ignored.
            var try3 = _xDoc.Descendants(_ns + "WSTRING")
                .Where(c => (string)c.Parent.Attribute("Name") == "Filter" && (string)c.Parent.Parent.Attribute("Name") == "Chat" && (string)c.Parent.Parent.Parent.Attribute("Name") == "Tournament")
                .Select(c => c.Attribute("Value"));

            string[] filters = { string.Empty, "X", "A", "I"};
            this._chatFilter = try3.First();
            // Joining the four entries gives ";X;A;I", with the leading empty entry producing the
            // first semicolon; any other text, even a reordering, reads as false.
            this.ChatFilterEverything = this._chatFilter.Value == string.Join(";", filters);
        }

        public void Save()
        {
            // A filter that is not "everything" is left as the user set it.
            this._detachableChat.SetValue(this.DetachableChat ? "1" : "0");
            if (this.ChatFilterEverything)
            {
                // This is the same text the constructor compares against, so a saved file reads
                // back as filtering everything.
                this._chatFilter.SetValue(";X;A;I");
            }
            // The whole loaded document is written, replacing changes made to the file by others
            // since construction.
            this._xDoc.Save(this.Path);
        }
    }
}
