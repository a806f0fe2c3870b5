/*
 * User control for the colors tab, whose XAML binds to the shared Miscellaneous settings of
 * WpfSettingsManager.Default.
 */
using System.Windows;
using System.Windows.Controls;
using GarsaLix.Wpf.Configuration;

namespace GarsaLix.Wpf.Tabs {
    /// <summary>
    /// Interaction logic for ColorsTab.xaml
    /// </summary>
    public partial class ColorsTab : UserControl {
        public ColorsTab() {
            DataContext = WpfSettingsManager.Default.Miscellaneous;

            InitializeComponent();
        }
    }
}
