/*
 * Turns any bound value into a brush. An existing Brush passes through unchanged, and a string
 * becomes a solid brush through its GetColor extension. Anything else, including null, yields
 * transparent.
 */
using System.Linq.Expressions;
using System.Windows.Media;

namespace GarsaLix.Wpf.Linq
{
    public static class BrushExtensions
    {
        public static Brush GetColor(this object value)
        {
            Brush b = value as Brush;
            string text = value as string;
            if (b != null) {
                return b;
            } else if (text != null) {
                return new SolidColorBrush(text.GetColor());
            } else {
                return Brushes.Transparent;
            }
        }
    }
}
