/*
 * Copies only the IsRealMoneyAllowed flag of a License into a plain settable object.
 */
using GarsaLix.Licensing;


namespace GarsaLix.Wpf.Feedback
{
    public class LicenseStatus
    {
        public static LicenseStatus FromLicense(License license)
        {
            LicenseStatus retVal = new LicenseStatus();
            retVal.IsRealMoneyAllowed = license.IsRealMoneyAllowed;
            return retVal;
        }

        public bool IsRealMoneyAllowed { get; set; }
    }
}
