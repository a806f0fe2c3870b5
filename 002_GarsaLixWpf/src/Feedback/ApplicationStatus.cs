/*
 * Builds a snapshot of the running application for feedback reports. It covers the calculator,
 * profiles, table, network manager and license, and adds text dumps of the saved settings and of
 * the hibernate.cfg.xml file beside the executing assembly. All parts are set in one object
 * initializer, so a throw from any of them discards the whole snapshot and only the exception is
 * kept.
 */
using System;
using GarsaLix.Integration;
using GarsaLix.Linq;

namespace GarsaLix.Wpf.Feedback
{
	public class ApplicationStatus
	{
		#region Static Methods
		public static ApplicationStatus FromApplication(GarsaLixApplication app)
		{
			// A null application yields a null status rather than an empty one.
			if (null == app)
				return null;

			try
			{
				return new ApplicationStatus()
				{
					ActiveCalculator = CalculatorStatus.FromCalculator(app.ActiveCalculator),
					ActiveProfiles = PlayerProfileStatusCollection.FromPlayerProfiles(NotifyingEnumerable.Copy<PlayerProfile>(app.ActiveProfiles)),
					ActiveTable = TableStatus.FromTable(app.ActiveTable),
					NetworkManager = NetworkManagerStatus.FromNetworkManager(app.PokerNetworkManager),
					LicenseInfo = LicenseStatus.FromLicense(app.LicenseManager.License),
					Configuration = GetConfiguration(),
					HibernateCfg = GetHibernateCfg()
				};
			}
			catch (Exception e)
			{
				// On failure the returned status carries only the exception, and every other
				// property stays null.
				var status = new ApplicationStatus();
				status.ApplicationStatusLoadException = e;
				return status;
			}
		}
		#endregion

		#region Properties

		public Exception ApplicationStatusLoadException { get; set; }
		public LicenseStatus LicenseInfo { get; set; }
		public CalculatorStatus ActiveCalculator { get; set; }
		public PlayerProfileStatusCollection ActiveProfiles { get; set; }
		public TableStatus ActiveTable { get; set; }
		public NetworkManagerStatus NetworkManager { get; set; }
		public String Configuration { get; set; }
		public String HibernateCfg { get; set; }
		#endregion
		
		#region Static Methods
		public static String GetConfiguration()
		{
			try
			{
				var settings = GarsaLix.Configuration.HHSettingsManager.Default;

				// Saving first makes the file at SavePath match the current in-memory settings
				// before it is read back.
				settings.Save();
				return FeedbackHelper.GetTextDump(settings.SavePath);
			}
			catch(Exception ex)
			{
				// Errors become the returned text, so a feedback report still gets a readable
				// reason instead of an exception.
				return String.Format("Configuration could not be retrieved because: {0}", ex.Message);
			}
		}

		public static String GetHibernateCfg()
		{
			try
			{
				String executingLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
				String executingDirectory = System.IO.Path.GetDirectoryName(executingLocation);
				String hibernateCfgPath = "hibernate.cfg.xml";
				String hibernateCfg = System.IO.Path.Combine(executingDirectory, hibernateCfgPath);

				return FeedbackHelper.GetTextDump(hibernateCfg);
			}
			catch(Exception ex)
			{
				return String.Format("HibernateCfg could not be retrieved because: {0}", ex.Message);
			}
		}
		#endregion
	}
}
