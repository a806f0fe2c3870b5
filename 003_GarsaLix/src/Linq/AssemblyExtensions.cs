/*
 * Extension methods that return an assembly's custom attributes of type T as a typed sequence. The
 * one-argument form calls the two-argument form with inherit set to false, so both forms reach the
 * same reflection call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics.Contracts;

namespace GarsaLix.Linq
{
    public static class AssemblyExtensions
    {
        public static IEnumerable<T> GetCustomAttributes<T>(this Assembly assembly) where T : Attribute
        {
            Contract.Requires<ArgumentNullException>(assembly != null, "assembly");

            // This resolves to the overload below, not to a framework method.
            IEnumerable<T> attrs = assembly.GetCustomAttributes<T>(false);
            return attrs;
        }

        public static IEnumerable<T> GetCustomAttributes<T>(this Assembly assembly, bool inherit) where T : Attribute
        {
            Contract.Requires<ArgumentNullException>(assembly != null, "assembly");

            object[] attrs = assembly.GetCustomAttributes(typeof(T), inherit);
            // OfType keeps only elements that are T and casts them, and it runs lazily; if the
            // assembly has no such attributes, the result is an empty sequence.
            IEnumerable<T> t_attrs = attrs.OfType<T>();
            return t_attrs;
        }
    }
}
