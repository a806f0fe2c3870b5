/*
 * Keeps a player-history window alive when the user tries to close it. An ordinary close is
 * cancelled and turns the ShowPlayerProfiles setting off. ForceClose sets a flag so that the next
 * OnClosing lets the close go ahead and clears the window's bindings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using GarsaLix.Wpf.Configuration;
using GarsaLix.Wpf.Linq;

namespace GarsaLix.Wpf
{
    /// <summary>
    /// Interaction logic for PlayerHistoryWindow.xaml
    /// </summary>
    public partial class PlayerHistoryWindow : Window
    {
        #region Private fields (1)

        /// <summary>
        /// Only ForceClose sets this. While it is false, every close request is treated as a user
        /// close and cancelled.
        /// </summary>
        private bool _forceClose;

        #endregion Private fields


        #region Constructors (1)

        public PlayerHistoryWindow()
        {
            InitializeComponent();
        }


        #endregion Constructors


        #region Protected methods (2)

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (_forceClose)
            {
                System.Windows.Data.BindingOperations.ClearAllBindings(this);
            }
            else
            {   
                e.Cancel = true;

                Configuration.WpfSettingsManager.Default.Miscellaneous.ShowPlayerProfiles = false;
            }

            base.OnClosing(e);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.EnsureIsInWorkingArea();
        }


        #endregion Protected methods


        #region Public methods (1)

        public void ForceClose()
        {
            _forceClose = true;
            // The flag must be set before Close, because Close runs OnClosing, which reads it.
            Close();
        }


        #endregion Public methods
    }
}
