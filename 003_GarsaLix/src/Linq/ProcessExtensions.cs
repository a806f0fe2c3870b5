using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GarsaLix.InteropServices;

namespace GarsaLix.Linq
{
    /// <summary>
    /// What can be learnt of another process by opening it for query.
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// Returns the full path of the process's image file, or null when it can't be had: the
        /// process has exited, can't be opened, or the system has no such call.
        /// </summary>
        public static string GetFilename(this Process process)
        {
            try
            {
                return NativeMethods.GetFullProcessImageName(process.Id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when the process can't be opened for query: it refuses access, as an
        /// elevated client does to a program that is not elevated, or the system has no such call.
        /// </summary>
        public static bool IsProtected(this Process process)
        {
            try
            {
                using (SafeProcessHandle handle = NativeMethods.OpenProcess(ProcessAccessFlags.QueryInformation, false, process.Id))
                    return handle.IsInvalid && Marshal.GetLastWin32Error() == NativeMethods.ERROR_ACCESS_DENIED;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
