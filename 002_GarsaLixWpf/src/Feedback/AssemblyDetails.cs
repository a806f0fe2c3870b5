/*
 * Captures an assembly's full name in a plain object with a settable property, built through the
 * static factory.
 */
using System.Reflection;

namespace GarsaLix.Wpf.Feedback {
    public class AssemblyDetails {
        public string FullName { get; set; }

        public static AssemblyDetails FromAssembly(Assembly assembly) {
            var details = new AssemblyDetails();

            details.FullName = assembly.FullName;

            return details;
        }
    }
}
