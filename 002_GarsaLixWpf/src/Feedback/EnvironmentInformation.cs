/*
 * Gathers a snapshot of the running environment for feedback: runtime and OS versions, time,
 * cultures, memory and garbage-collection counts, working directory, process and drive details,
 * and the installed .NET Framework versions. CreateStandard fills the simple values directly, then
 * walks the registry through GetDotNetVersions, FindDotNetVersions, GetDotNetVersion and
 * GetProfileName. If that walk fails at any step, the error message goes into
 * DotNetVersionsException and InstalledDotNetVersions stays null. The other values are read with
 * no guard.
 */
namespace GarsaLix.Wpf.Feedback
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class EnvironmentInformation
    {
        public static EnvironmentInformation CreateStandard()
        {
            var info = new EnvironmentInformation()
            {
                WorkingSet = Environment.WorkingSet,
                TickCount = Environment.TickCount,
                CLRVersion = Environment.Version,
                OSVersion = Environment.OSVersion.VersionString,
                UtcNow = DateTime.UtcNow.ToString(),
                CurrentCulture = CultureDetails.FromCultureInfo(CultureInfo.CurrentCulture),
                CurrentUICulture = CultureDetails.FromCultureInfo(CultureInfo.CurrentUICulture),
                TotalMemory = GC.GetTotalMemory(false),
                CollectionCounts = Enumerable.Range(0, GC.MaxGeneration + 1).Select(g => GC.CollectionCount(g)).ToArray(),
                CurrentDirectory = Environment.CurrentDirectory,
                CurrentProcess = ProcessStatus.FromProcess(Process.GetCurrentProcess()),
                DriveDetails = DriveDetailsCollection.FromDrives(),
            };

            // Any failure in the registry walk lands here. That includes a missing NDP key, since
            // OpenSubKey then returns null and GetSubKeyNames fails, and an unknown locale id in
            // GetCultureInfo. Only the message text is kept.
            try
            {
                info.InstalledDotNetVersions = GetDotNetVersions().ToArray();
            }
            catch (Exception ex)
            {
                info.DotNetVersionsException = ex.Message;
            }

            return info;
        }

        static string GetCurrentDirectory()
        {
            try
            {
                return Environment.CurrentDirectory;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public long WorkingSet { get; set; }
        public int TickCount { get; set; }
        public string OSVersion { get; set; }
        public Version CLRVersion { get; set; }
        public DotNetVersion[] InstalledDotNetVersions { get; set; }
        public string DotNetVersionsException { get; set; }
        public string UtcNow { get; set; }
        public CultureDetails CurrentCulture { get; set; }
        public CultureDetails CurrentUICulture { get; set; }
        public ProcessStatus CurrentProcess { get; set; }
        public long TotalMemory { get; set; }
        public int[] CollectionCounts { get; set; }
        public string CurrentDirectory { get; set; }

        // http://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx
        public static IEnumerable<DotNetVersion> GetDotNetVersions()
        {
            // The key is opened read-only and disposed only after the list is complete, because
            // FindDotNetVersions fills it eagerly.
            using (var ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP", false))
            {
                var versions = new List<DotNetVersion>();
                FindDotNetVersions(ndpKey, versions);
                return versions;
            }
        }

        public static void FindDotNetVersions(RegistryKey key, IList<DotNetVersion> versions)
        {
            // The walk is depth-first: a subkey is tested as a version entry before its own
            // children are searched, so a parent's entry comes before its descendants'.
            foreach (var name in key.GetSubKeyNames())
            {
                using (var subkey = key.OpenSubKey(name, false))
                {
                    var version = GetDotNetVersion(subkey);
                    if (version != null)
                    {
                        versions.Add(version);
                    }
                    FindDotNetVersions(subkey, versions);
                }
            }
        }

        public static DotNetVersion GetDotNetVersion(RegistryKey key)
        {
            // A Version value that is not a string is treated as missing.
            var release = key.GetValue("Version", null) as string;
            // A missing SP gives the default 0, and an SP stored as something other than an int
            // gives -1.
            var sp = key.GetValue("SP", 0) as int? ?? -1;
            int locale;
            // A key counts as a version entry only if the last segment of its path is an integer,
            // read as a locale id, and it has a Version string. Other keys give null but are still
            // searched below.
            if (int.TryParse(Path.GetFileName(key.Name), out locale) && release != null)
            {
                var culture = CultureInfo.GetCultureInfo(locale);
                return new DotNetVersion()
                {
                    Culture = CultureDetails.FromCultureInfo(culture),
                    Version = release,
                    SP = sp,
                    Profile = GetProfileName(key.Name),
                };
            }

            return null;
        }

        public static DotNetProfile GetProfileName(string keypath)
        {
            // This takes the segment just above the key: for a path ending "\v4\Full\<number>" it
            // yields "Full".
            var name = Path.GetFileName(Path.GetDirectoryName(keypath));

            try
            {
                // The match is case-sensitive, so only an exact enum name is parsed. Any other
                // segment maps to Unspecified, as does any parsing failure caught below.
                if (!Enum.GetNames(typeof(DotNetProfile)).Contains(name))
                    return DotNetProfile.Unspecified;

                return (DotNetProfile)Enum.Parse(typeof(DotNetProfile), name);
            }
            catch (Exception)
            {
                return DotNetProfile.Unspecified;
            }
        }

        public DriveDetailsCollection DriveDetails { get; set; }
    }
}
