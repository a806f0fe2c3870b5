/*
 * Plain settable holder for a .NET version string, its culture, profile and an integer SP.
 */
using System;

namespace GarsaLix.Wpf.Feedback
{
    public class DotNetVersion
    {
        public CultureDetails Culture { get; set; }
        public string Version { get; set; }
        public int SP { get; set; }
        public DotNetProfile Profile { get; set; }
    }
}
