/*
 * Keeps one HUD for every poker table in every room of every network. HUDs are created on the
 * dispatcher thread as tables appear and are hidden when tables close. Each HUD's visibility
 * follows the ShowHud setting, both at creation and on later changes.
 */
namespace GarsaLix.Wpf
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Threading;
    using GarsaLix.Collections;
    using GarsaLix.Integration;
    using GarsaLix.Linq;
    using GarsaLix.Wpf.Configuration;

    public class HudManager
    {
        /// <summary>
        /// Sequence produced by Wrap over the flattened tables, holding the HUD for each table.
        /// </summary>
        private IEnumerable<PokerTableHud> _huds;

        /// <summary>
        /// Runs for any property change on the Miscellaneous settings, not only ShowHud, and
        /// reapplies the current value to every HUD.
        /// </summary>
        private void ShowHud_Changed(object sender, PropertyChangedEventArgs e)
        {
            foreach (PokerTableHud hud in _huds)
            {
                hud.IsVisible = WpfSettingsManager.Default.Miscellaneous.ShowHud;
            }
        }

        /// <summary>
        /// Only this constructor subscribes to setting changes. It uses the calling thread's
        /// dispatcher, so it is meant to be called on the UI thread.
        /// </summary>
        public HudManager(PokerNetworkManager manager)
            : this(manager, Dispatcher.CurrentDispatcher)
        {
            WpfSettingsManager.Default.Miscellaneous.PropertyChanged += new PropertyChangedEventHandler(ShowHud_Changed);
        }

        public HudManager(PokerNetworkManager manager, Dispatcher dispatcher)
        {
            // Networks are expanded to their rooms and the rooms to their tables, giving one
            // sequence of tables.
            var tables = manager.Networks.Flatten(n => n.Rooms).Flatten(r => r.Tables);
            // Tables arrive on the plug-ins' threads; each hud is made and shown on the dispatcher's.
            // A closed table's hud is hidden, which detaches its labels.
            this._huds = tables.Wrap(
                t => (PokerTableHud)dispatcher.Invoke(new System.Func<PokerTableHud>(() => CreatePokerTableHud(t, dispatcher))),
                h => dispatcher.BeginInvoke(new System.Action(() => h.IsVisible = false)));
        }

        private static PokerTableHud CreatePokerTableHud(PokerTable table, Dispatcher dispatcher)
        {
            PokerTableHud hud = new PokerTableHud(table, dispatcher);
            // A new HUD starts with the current ShowHud value, so it matches HUDs that already
            // exist.
            hud.IsVisible = WpfSettingsManager.Default.Miscellaneous.ShowHud;
            return hud;
        }
    }
}
