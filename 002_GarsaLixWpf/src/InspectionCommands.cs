/*
 * Exposes one shared routed command, ShowInspector, owned by InspectionCommands so that bindings
 * can reference it statically.
 */
using System.Windows.Input;

namespace GarsaLix.Wpf {
    public class InspectionCommands {
        private static RoutedCommand _ShowInspector = new RoutedCommand("ShowInspector", typeof(InspectionCommands));

        public static RoutedCommand ShowInspector {
            get { return _ShowInspector; }
        }
    }
}
