using System.Windows.Input;

namespace GarsaLix.Wpf.Input
{
	/// <summary>
	/// Encapsulates commands related to accepting the software license agreement
	/// and registering a license key.
	/// </summary>
	public static class LicenseCommands
	{
		/// <summary>
		/// Routed commands do nothing unless some element up the tree binds a handler to them.
		/// </summary>
		private static RoutedCommand _RegisterLicenseKey = new RoutedCommand("RegisterLicenseKey", typeof(LicenseCommands));
		private static RoutedCommand _BuyLicenseKey = new RoutedCommand("BuyLicenseKey", typeof(LicenseCommands));

		public static RoutedCommand RegisterLicenseKey
		{
			get { return LicenseCommands._RegisterLicenseKey; }
		}

		public static RoutedCommand BuyLicenseKey
		{
			get { return LicenseCommands._BuyLicenseKey; }
		}
	}
}
