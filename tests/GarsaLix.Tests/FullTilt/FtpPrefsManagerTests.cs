/*
 * Tests FtpPrefsManager's first-run steps against prefs files written in a temp folder, and
 * FtpUserPref saving. WritePrefs creates both files in the client's namespace with hand histories
 * off. The Prefs subclass exposes the manager's protected check and enable steps. Each test takes
 * a FullTiltFixture for the room and user and disposes it, which deletes the folder.
 */
using System.IO;
using GarsaLix.Integration.FullTilt;
using Xunit;

namespace GarsaLix.Tests.FullTilt
{
    // First-run setup: the client's <user>_machine.prefs and <user>_user.prefs in its app-data
    // folder get hand histories turned on, and the history folder is reported.
    public class FtpPrefsManagerTests
    {
        /// <summary>
        /// Default namespace of each Prefs document WritePrefs creates.
        /// </summary>
        private const string Ns = "http://www.fulltiltpoker.com/schemas/client";

        private static string Pref(string group, string name, string type, string value)
        {
            // Builds one Group/Pref element with a typed value element; values are inserted
            // unescaped, so they must be plain text.
            return "<Group Name=\"" + group + "\"><Pref Name=\"" + name + "\"><" + type + " Value=\"" + value + "\"/></Pref></Group>";
        }

        // The client's files with hand histories off; chatAttached null leaves that setting out.
        private static void WritePrefs(string dir, string user, string chatAttached, string detachableChat, string filter)
        {
            // Machine prefs with LastHand disabled, an empty path and a HandHistory language DWORD
            // of 2; Chat Attached is added only when given.
            File.WriteAllText(Path.Combine(dir, user + "_machine.prefs"), "<Prefs xmlns=\"" + Ns + "\">"
                + Pref("LastHand", "Enable", "BOOL", "false") + Pref("LastHand", "Path", "WSTRING", "")
                + Pref("Language", "HandHistory", "DWORD", "2")
                + (chatAttached != null ? Pref("Chat", "Attached", "BOOL", chatAttached) : "") + "</Prefs>");
            // The Filter pref sits inside a Tournament group rather than directly under Prefs.
            File.WriteAllText(Path.Combine(dir, user + "_user.prefs"), "<Prefs xmlns=\"" + Ns + "\">"
                + Pref("Chat", "DetachableChat", "BOOL", detachableChat) + Pref("Chat", "Language", "DWORD", "0")
                + "<Group Name=\"Tournament\">" + Pref("Chat", "Filter", "WSTRING", filter) + "</Group></Prefs>");
        }

        // The prefs manager's own steps, as the room's first-run setup runs them.
        private class Prefs : FtpPrefsManager
        {
            public Prefs(string dir, FullTiltPokerRoom room, string user) : base(dir, room, user) { }
            public bool IsEnabled { get { return IsPrefsEnabled(); } }
            public void Enable() { EnablePrefs(); }
        }

        [Fact]
        public void EnablePrefs_TurnsHandHistoriesOnInEnglish_AndReportsTheUsersFolder()
        {
            using (var f = new FullTiltFixture())
            {
                // The prefs go into the fixture's "<tmp>/<guid>" folder, the parent of Folder,
                // which ends with the user name.
                string dir = Path.GetDirectoryName(f.Folder);
                WritePrefs(dir, f.User, "true", "0", ";X;A;I");
                var prefs = new Prefs(dir, f.Room, f.User);
                Assert.False(prefs.IsEnabled);

                prefs.Enable();

                var machine = new FtpMachinePref(Path.Combine(dir, f.User + "_machine.prefs"));
                Assert.True(machine.HistoryEnabled);
                Assert.True(machine.HistoryLanguageEnglish);
                // Enabling points the saved history folder at "HandHistory" beside the prefs
                // files.
                Assert.Equal(Path.Combine(dir, "HandHistory"), machine.SavedHistoryDirectory);
                // A new instance reads the files again, so the check sees what Enable wrote to
                // disk.
                var reloaded = new Prefs(dir, f.Room, f.User);
                Assert.True(reloaded.IsEnabled);
                // The history path is the saved folder with the user name appended.
                Assert.Equal(Path.Combine(dir, "HandHistory", f.User), reloaded.GetHistoryPath());
            }
        }

        // What the setup's auto-read part changes in user.prefs (that part shows a WPF message
        // box, so it can't run under Mono) is written by Save.
        [Fact]
        public void UserPrefsSave_WritesTheChatSettings()
        {
            using (var f = new FullTiltFixture())
            {
                string dir = Path.GetDirectoryName(f.Folder), path = Path.Combine(dir, f.User + "_user.prefs");
                // Starts with DetachableChat "1" and a short filter; the test flips both and
                // saves.
                WritePrefs(dir, f.User, "true", "1", ";X");
                var user = new FtpUserPref(path);
                user.DetachableChat = false;
                user.ChatFilterEverything = true;
                user.Save();

                // A fresh reader over the saved file, so the asserts check what Save wrote.
                user = new FtpUserPref(path);
                Assert.False(user.DetachableChat);
                Assert.True(user.ChatFilterEverything);
            }
        }

        [Fact]
        public void PrefsFileMissingASetting_IsLeftOutInsteadOfFailingTheLogon()
        {
            using (var f = new FullTiltFixture())
            {
                string dir = Path.GetDirectoryName(f.Folder);
                // Passing null leaves Chat Attached out of the machine prefs; the check returns
                // false instead of throwing.
                WritePrefs(dir, f.User, null, "0", ";X;A;I");
                Assert.False(new Prefs(dir, f.Room, f.User).IsEnabled);
            }
        }
    }
}
