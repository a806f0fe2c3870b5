/*
 * Plain settable pair of strings: a key and its value.
 */
using System;

namespace GarsaLix.Wpf.Feedback
{
    public class KeyedData
    {
        public String Key { get; set; }
        public String Value { get; set; }
    }
}
