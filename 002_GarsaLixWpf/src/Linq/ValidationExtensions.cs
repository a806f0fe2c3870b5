/*
 * Null-safe check that a string has a simple email shape.
 */
namespace GarsaLix.Wpf.Linq
{
    using System.Text.RegularExpressions;

    public static class ValidationExtensions
    {
        public static bool IsValidEmail(this string email)
        {
            return email != null && emailRegex.IsMatch(email);
        }

        private static Regex emailRegex = new Regex(@"\A[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\z", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
