/*
 * A splash window bound to App.Current.HH that refuses to close until ContinueButton becomes
 * enabled. CanClose follows that button's IsEnabled through a one-way binding, and OnClosing
 * cancels closing while it is false. The window also opens hyperlinks and the purchase page in the
 * system's default handler. It registers a license by letting the user pick LicenseKey.xml,
 * checking its key, handing it to the license manager and moving the file into the application
 * data folder.
 */
namespace GarsaLix.Wpf
{
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using System.Windows.Threading;

    public partial class SplashWindow : Window
    {
        /// <summary>
        /// The default is false, so closing is blocked until the binding reports that the button is
        /// enabled.
        /// </summary>
        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }
        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.Register("CanClose", typeof(bool), typeof(SplashWindow), new UIPropertyMetadata(false));
        
        public SplashWindow()
        {
            this.DataContext = App.Current.HH;
            // The binding is made after InitializeComponent because ContinueButton only exists
            // once the XAML has loaded.
            this.InitializeComponent();

            var clb = new Binding("IsEnabled");
            clb.Source = ContinueButton;
            clb.Mode = BindingMode.OneWay;
            BindingOperations.SetBinding(this, CanCloseProperty, clb);
        }

        void Window_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            this.LoadBrowser(e.Uri);
            // Marking the event handled stops WPF from navigating itself.
            e.Handled = true;
        }

        void registerLicenseKeyClicked(object sender, EventArgs e)
        {
            var ofd = new Microsoft.Win32.OpenFileDialog() 
            {
                RestoreDirectory = true,
                Filter = "GarsaLix LicenseKey.xml|LicenseKey.xml"
            };
            ofd.ShowDialog();

            var result = ofd.FileName;
        }

        void LicenseCommands_RegisterLicenseKey_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var ofd = new Microsoft.Win32.OpenFileDialog()
            {
                RestoreDirectory = true,
                Filter = "GarsaLix LicenseKey.xml|LicenseKey.xml"
            };

            // ShowDialog returns a nullable bool, and only an explicit true counts as a choice.
            var result2 = ofd.ShowDialog();
            var result = ofd.FileName;

            if (result2 == true && !string.IsNullOrEmpty(result))
            {
                var license = GarsaLix.Licensing.License.FromFile(result);

                if (license.IsKeyValid)
                {
                    // The license is assigned before the file is moved, so if File.Move throws,
                    // for example because LicenseKey.xml already exists in the target folder, the
                    // manager keeps the new license and the exception is not caught here.
                    App.Current.HH.LicenseManager.License = license;
                    // GetDirectoryName of the combined path is the application data folder itself,
                    // and it is created if missing.
                    var targetPath = Path.Combine(PokerCalculator.AppDataPath, "LicenseKey.xml");
                    var targetFolder = Path.GetDirectoryName(targetPath);
                    if (!Directory.Exists(targetFolder))
                    {
                        Directory.CreateDirectory(targetFolder);
                    }

                    // The chosen file is moved rather than copied, so it no longer exists where
                    // the user picked it.
                    File.Move(result, targetPath);

                    MessageBox.Show(license.CustomerInfo + "Thank you for registering!", "GarsaLix Registered Successful", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Failed to register, the License Key may be invalid.", "GarsaLix Failed To Register", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            e.Handled = true;
        }

        void LicenseCommands_RegisterLicenseKey_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Registration is offered only while the current license is unregistered.
            e.CanExecute = !App.Current.HH.LicenseManager.License.IsRegistered;
            e.Handled = true;
        }

        void LicenseCommands_BuyLicenseKey_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            LoadBrowser(new Uri("http://www.cardodds.example/register.html"));
            e.Handled = true;
        }

        void LoadBrowser(Uri url)
        {
            try
            {
                // The URL string is started as a process so that the shell opens it. Any failure
                // is ignored, and the click then does nothing.
                var p = new ProcessStartInfo(url.ToString());
                Process.Start(p);
            }
            catch (Exception)
            {
            }
        }
        
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancel is set after base.OnClosing raises Closing, so it overrides whatever a
            // handler decided. While CanClose is true, the window closes even if a handler
            // cancelled.
            base.OnClosing(e);
            e.Cancel = !this.CanClose;
        }
    }
}
