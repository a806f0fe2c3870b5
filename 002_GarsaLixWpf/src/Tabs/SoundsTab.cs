using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarsaLix.Wpf.Tabs {
    /// <summary>
    /// Interaction logic for SoundsTab.xaml
    /// </summary>
    public partial class SoundsTab : UserControl {
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SoundsTab()
            : this(Configuration.WpfSettingsManager.Default.Sounds) {
        }

        /// <summary>
        /// Creates the tab bound to the given sound options.
        /// </summary>
        /// <param name="soundOptions">Sound options to display.</param>
        public SoundsTab(Configuration.SoundOptions soundOptions) {
            // The DataContext is set before InitializeComponent so that bindings created during
            // loading resolve against these options.
            DataContext = soundOptions;
            InitializeComponent();
        }
        #endregion
    }
}
