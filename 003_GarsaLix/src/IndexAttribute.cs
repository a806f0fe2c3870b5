/*
 * Tags a property with one integer index, fixed at construction; at most one per property.
 */
using System;

namespace GarsaLix
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class IndexAttribute : Attribute
    {
        public int Index { get; private set; }
        public IndexAttribute(int index) { Index = index; }
    }
}
