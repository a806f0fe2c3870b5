/*
 * Static holder for a single RoutedCommand, created once with its name and owner type and exposed
 * read-only so bindings and handlers can refer to it.
 */
using System.Windows.Input;

namespace GarsaLix.Wpf
{
    public static class VisualCommands
    {

        public static RoutedCommand ChooseWindowBackgroundColor
        {
            get { return VisualCommands._ChooseWindowBackgroundColor; }
        }

        static RoutedCommand _ChooseWindowBackgroundColor = new RoutedCommand("ChooseWindowBackgroundColor", typeof(VisualCommands));




    }
}
