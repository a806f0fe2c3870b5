using System;
using System.Linq;
using System.IO;
using System.Diagnostics.Contracts;
using GarsaLix.InteropServices;

namespace GarsaLix.Linq
{
    /// <summary>
    /// Provides access to drives via their namespace or DOS device path.
    /// </summary>
    public static class DriveInfoExtensions
    {
        /// <summary>
        /// Returns the drive namespace of the specified <see cref="DriveInfo"/> object.
        /// e.g. "\Device\HardDisk1\Partition2" or "\Device\CdRom0"
        /// </summary>
        /// <param name="drive">The DriveInfo object on which to compute the drive namespace</param>
        /// <returns>The drive namespace, e.g. "\Device\HardDisk1\Partition2" or "\Device\CdRom0"</returns>
        public static string GetNamespace(this DriveInfo drive)
        {
            Contract.Requires<ArgumentNullException>(drive != null, "drive");

            DirectoryInfo root = drive.RootDirectory;
            // The device lookup takes a bare drive name such as "C:", so the trailing separator of
            // "C:\" is removed first.
            string path = root.FullName.TrimEnd('\\', '/');
            string devicePath = NativeMethods.QueryDosDevice(path);
            return devicePath;
        }

        /// <summary>
        /// Translate a device file path into a legitimate file path.
        /// e.g. \Device\HarddiskVolume2\Program Files => C:\Program Files
        /// </summary>
        public static string GetDosPath(string devicePath)
        {
            // A null or empty path fails the contract and is never echoed back.
            Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(devicePath));

            // The namespace must end at a separator or at the end of the path, so
            // "\Device\HarddiskVolume1" never claims "\Device\HarddiskVolume10\x". If no drive
            // matches, the input comes back unchanged.
            string result = DriveInfo.GetDrives()
                    .Select(d => new { d, ns = d.GetNamespace() })                                             // Get the namespace of each drive
                    .Where(c => devicePath.StartsWith(c.ns) &&
                                (devicePath.Length == c.ns.Length || devicePath[c.ns.Length] == '\\' || devicePath[c.ns.Length] == '/'))  // Drive namespace must be a prefix of the file path
                    .Select(c => new { c.d, subpath = devicePath.Substring(c.ns.Length).TrimStart('\\', '/') })  // Extract the subpath relative to the drive namespace
                    .Select(c => new { c.d, c.subpath, root = c.d.RootDirectory.FullName })                       // Get the DOS path of the root directory
                    .Select(c => new { c.d, c.subpath, c.root, path = Path.Combine(c.root, c.subpath) })          // Generate the equivalent file path
                    .Select(c => c.path)
                    .FirstOrDefault() ?? devicePath;

            return result;
        }
    }
}
