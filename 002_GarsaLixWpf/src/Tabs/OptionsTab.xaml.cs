/*
 * Options tab whose bindings point at a WpfSettingsManager. It uses the shared default one unless
 * another is passed in.
 */
#region

using System.Windows;
using System.Windows.Controls;
using GarsaLix.Wpf.Configuration;

#endregion

namespace GarsaLix.Wpf.Tabs
{
    public partial class OptionsTab : UserControl
    {
        public OptionsTab() : this(WpfSettingsManager.Default)
        {
        }

        public OptionsTab(WpfSettingsManager miscellaneous)
        {
            DataContext = miscellaneous;
            InitializeComponent();
        }
    }
}
