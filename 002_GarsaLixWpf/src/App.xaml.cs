/*
 * Runs the WPF application's lifetime. The constructor hooks Exit to save the WPF settings and
 * hooks AppDomain-wide unhandled exceptions to an error report. OnStartup starts building the
 * shared GarsaLixApplication on a background delegate, then launches an external updater process.
 * HH creates that instance lazily under a lock, so the background build and any other caller end
 * up with one object. Every error path queues an ErrorReportWindow on the Dispatcher. After the
 * window closes, the app shuts down unless the caller passed false, as the updater's general
 * failure path does.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using GarsaLix.Linq;
using GarsaLix.Wpf.Configuration;
using System.ComponentModel;
using GarsaLix.Wpf.Feedback;
using System.Diagnostics;

namespace GarsaLix.Wpf
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        /// <summary>
        /// Backing field for HH; it stays null until the first read of HH.
        /// </summary>
        private GarsaLixApplication _hh;

        /// <summary>
        /// The null check and construction happen inside the lock, so two threads reading at the
        /// same moment cannot create two instances; the loser of the race simply gets the winner's
        /// object.
        /// </summary>
        public GarsaLixApplication HH { 
				get
				{
					lock (sync)
					{
						if (_hh == null)
						{
							_hh = new GarsaLixApplication();
						}
					}
					return _hh;
				}
        }

        private void BeginLoadHH()
        {
            Action action = new Action(
                () =>
                {
                    var x = HH;
                });
            // The delegate runs asynchronously and its result is thrown away; its only effect is
            // to pay the construction cost of HH off the UI thread.
            action.BeginInvoke(null, null);
        }

		/// <summary>
		/// Field initializers run before the constructor body, so the lock object exists before
		/// anything can read HH.
		/// </summary>
		private object sync = new object();

        public App()
            : base()
        {
            this.InitializeComponent();
            this.Exit += new ExitEventHandler(App_Exit);
            // This handler sees exceptions from any thread, not only the dispatcher thread, which
            // is why the report is marshalled back to the UI thread later.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_Error);
        }
        #region Lifetime

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The warm-up starts before the updater check; if the check later reads HH on this
            // thread, the lock makes it wait for or reuse that same instance.
            BeginLoadHH();
            CheckForUpdates();
        }

        void App_Exit(object sender, ExitEventArgs e)
        {
            WpfSettingsManager.Default.Save();
        }


        private void CheckForUpdates()
        {
            try
            {
                var company = GetCompany();
                var product = GetProduct();

                // Example: with company C and product P this gives <temp>\C\P\CSetup.msi.
                string cachedMSIPath = Path.Combine(Path.Combine(Path.Combine(Path.GetTempPath(), company), product), company + "Setup.msi");

                var updater = new Process();
                var host = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.ModuleName);

                updater.StartInfo.FileName = "updater.exe";
                // Each argument is wrapped in quotes so that paths containing spaces survive: the
                // host name, the running assembly version, the cached MSI path, the version-info
                // URL, the installer URL and the product.
                updater.StartInfo.Arguments = "\"" + host + "\" \"" + Assembly.GetExecutingAssembly().GetName().Version + "\" \"" + cachedMSIPath
                                                + "\" \"http://www.updates.example/versioninfo.xml\" \"http://www.updates.example/" + company + "Setup.msi\" \""
                                                + product + "\"";
                updater.Start();
            }
            catch (Win32Exception)
            {
                // A launch failure is reported as a notice rather than an error window, so startup
                // carries on.
                HH.NoticeManager.AddNotice("" +
                    "GarsaLix is unable to launch the updater." + Environment.NewLine +
                    "Please try reinstalling GarsaLix.  If the problem persists," + Environment.NewLine +
                    "contact us about it via the about tab.");
            }
            catch (Exception ex)
            {
                // Passing false keeps the app running after the report closes; this also covers
                // the exceptions that GetCompany and GetProduct throw when their attribute is
                // absent.
                bool shutdown = false; 
                DispatcherShowErrorWindow(FeedbackMessage.FromException(typeof(PokerCalculator).Assembly, ex), shutdown);
            }
        }

        /// <summary>
        /// Returns the first AssemblyCompanyAttribute of the executing assembly and throws when
        /// there is none; CheckForUpdates catches that throw.
        /// </summary>
        private string GetCompany()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes.Length > 0)
            {
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
            throw new Exception("Could not find Company Assembly Attribute.");
        }

        private string GetProduct()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes.Length > 0)
            {
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
            throw new Exception("Could not find Product Assembly Attribute.");
        }
        #endregion
        #region Current

        /// <summary>
        /// Hides Application.Current with a typed version; the cast throws InvalidCastException if
        /// the running application is not an App.
        /// </summary>
        public new static App Current
        {
            get { return (App)Application.Current; }
        }
        #endregion

        #region Error Handling

        #region Application

        /// <summary>
        /// Handles exceptions raised on the dispatcher. Setting Handled stops WPF from tearing the
        /// app down at once, and the queued report then ends the app through Shutdown.
        /// </summary>
        private void App_Unhandle(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            // Tags the exception with the name of the handler that caught it.
            ex.Data["Caught By"] = "App_Unhandle";
            DispatcherShowErrorWindow(FeedbackMessage.FromException(typeof(PokerCalculator).Assembly, ex));
            e.Handled = true;
        }

        /// <summary>
        /// The sender may be on any thread, so this method only queues the report and does not show
        /// it directly.
        /// </summary>
        private void Application_Error(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            ex.Data["Caught By"] = "Application_Error";
            DispatcherShowErrorWindow(FeedbackMessage.FromException(typeof(PokerCalculator).Assembly, ex));
        }


        /// <summary>
        /// Shutdown defaults to true, so unhandled errors end the app once the user closes the
        /// report.
        /// </summary>
        private void DispatcherShowErrorWindow(FeedbackMessage message)
        {
            bool shutdown = true;
            DispatcherShowErrorWindow(message, shutdown);
        }

        private void DispatcherShowErrorWindow(FeedbackMessage message, bool shutdown)
        {
            var action = new Action<FeedbackMessage, bool>(ShowErrorWindow);
            // BeginInvoke returns at once and runs ShowErrorWindow on the UI thread, which makes
            // this overload callable from background threads.
            this.Dispatcher.BeginInvoke(action, message, shutdown);
        }

        private void ShowErrorWindow(FeedbackMessage message, bool shutdown)
        {
            var errorWindow = new ErrorReportWindow(message);
            // ShowDialog blocks until the window closes, so Shutdown only runs after the user has
            // dealt with the report.
            errorWindow.ShowDialog();
            if (shutdown)
            {
                Shutdown();
            }
        }

        #endregion

        #endregion
	}

}
