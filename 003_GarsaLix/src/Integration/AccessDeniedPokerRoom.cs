namespace GarsaLix.Integration
{
    using System.Diagnostics;

    /// <summary>
    /// Stands for a client process that can't be opened: it has a name and never has a user,
    /// preferences or tables.
    /// </summary>
    public class AccessDeniedPokerRoom : PokerRoom
    {
        public AccessDeniedPokerRoom( PokerNetwork network, Process process, string name )
            : base( network, process, name )
        {
        }

        protected override bool IsFirstTimeSeen
        {
            get { return false; }
            set { }
        }

        protected override string GetAppDataDirectoryPath()
        {
            return null;
        }

        protected override PokerPrefs GetPokerPrefs()
        {
            return null;
        }
    }
}
