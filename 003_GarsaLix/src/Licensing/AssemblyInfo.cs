using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;
using System.IO;
using GarsaLix.Linq;

namespace GarsaLix.Licensing
{
    /// <summary>
    /// The CLR doesn't support proper versioning or description information for
    /// end user applications. This class wraps some of the AssemblyXXXXAttribute
    /// information that has been set into their respective properties.
    /// </summary>
    public class AssemblyInfo
    {
        private Assembly _assembly;

        /// <summary>
        /// Creates an AssemblyInfo instance for the current executing assembly.
        /// </summary>
        public AssemblyInfo()
            : this(Assembly.GetExecutingAssembly())
        {
        }

        /// <summary>
        /// Creates an AssemblyInfo instance for the provided Assembly.
        /// </summary>
        /// <param name="assembly">An instance of an Assembly.</param>
        public AssemblyInfo(Assembly assembly)
        {
            Contract.Requires<ArgumentNullException>(assembly != null, "assembly");
            _assembly = assembly;
        }

        #region Properties

        public string AssemblyTitle
        {
            get
            {
                var attrs = _assembly.GetCustomAttributes<AssemblyTitleAttribute>(false);
                var frst = attrs.FirstOrDefault();
                if (frst != null && !string.IsNullOrEmpty(frst.Title))
                    return frst.Title;

                return Path.GetFileNameWithoutExtension(_assembly.CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                AssemblyName name = _assembly.GetName();
                Version ver = name.Version;
                return ver.ToString();
            }
        }

        public string AssemblyDescription
        {
            get
            {
                var attrs = _assembly.GetCustomAttributes<AssemblyDescriptionAttribute>(false);
                var frst = attrs.FirstOrDefault();
                return frst == null ? "" : frst.Description ?? "";
            }
        }

        public string AssemblyProduct
        {
            get
            {
                var attrs = _assembly.GetCustomAttributes<AssemblyProductAttribute>(false);
                var frst = attrs.FirstOrDefault();
                return frst == null ? "" : frst.Product ?? "";
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                var attrs = _assembly.GetCustomAttributes<AssemblyCopyrightAttribute>(false);
                var frst = attrs.FirstOrDefault();
                return frst == null ? "" : frst.Copyright ?? "";
            }
        }

        public string AssemblyCompany
        {
            get
            {
                var attrs = _assembly.GetCustomAttributes<AssemblyCompanyAttribute>(false);
                var frst = attrs.FirstOrDefault();
                return frst == null ? "" : frst.Company ?? "";
            }
        }

        public override string ToString()
        {
            return
                String.Format("Version {0}", AssemblyVersion)
                + Environment.NewLine +
                AssemblyCopyright
                + Environment.NewLine +
                AssemblyCompany
                + Environment.NewLine + Environment.NewLine +
                AssemblyDescription
                + Environment.NewLine + Environment.NewLine;
        }

        #endregion 
    }
}
