/*
 * Integer input control whose Value stays between MinimumValue and MaximumValue through
 * dependency-property coercion. The static constructor wires Increment and Decrement routed
 * commands to the Up and Down arrow keys for every instance, and their CanExecute handlers disable
 * a step at either limit. Typed text that does not parse as an integer is swallowed in the preview
 * phase.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarsaLix.Wpf {
    public class IntegerUpDown : Control {
        /// <summary>
        /// Defaults to 0, and each set passes through Coerce_Value. No property-changed callback is
        /// registered, so Value is only re-clamped when it is itself set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(int),
            typeof(IntegerUpDown),
            new UIPropertyMetadata(0, null, Coerce_Value));

        /// <summary>
        /// Defaults to 100 and is coerced to be no lower than MinimumValue.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(
            "MaximumValue",
            typeof(int),
            typeof(IntegerUpDown),
            new UIPropertyMetadata(100, null, Coerce_MaximumValue));

        /// <summary>
        /// Defaults to 0 and is coerced to be no higher than MaximumValue.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(
            "MinimumValue",
            typeof(int),
            typeof(IntegerUpDown),
            new UIPropertyMetadata(0, null, Coerce_MinimumValue));

        static IntegerUpDown() {
            // Points the default style key at this type so the control takes its template from the
            // theme style keyed by IntegerUpDown.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerUpDown), new FrameworkPropertyMetadata(typeof(IntegerUpDown)));

            IntegerUpDown._incrementCommand = new RoutedCommand("Increment", typeof(IntegerUpDown));
            IntegerUpDown._decrementCommand = new RoutedCommand("Decrement", typeof(IntegerUpDown));

            // Class-level bindings apply to every instance, so no per-control command wiring is
            // needed.
            CommandManager.RegisterClassCommandBinding(typeof(IntegerUpDown), new CommandBinding(IntegerUpDown._incrementCommand, OnIncrementExecuted, OnIncrementCanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(IntegerUpDown), new CommandBinding(IntegerUpDown._decrementCommand, OnDecrementExecuted, OnDecrementCanExecute));

            // The arrow keys trigger the commands while keyboard focus is within the control.
            CommandManager.RegisterClassInputBinding(typeof(IntegerUpDown), new InputBinding(IntegerUpDown._incrementCommand, new KeyGesture(Key.Up)));
            CommandManager.RegisterClassInputBinding(typeof(IntegerUpDown), new InputBinding(IntegerUpDown._decrementCommand, new KeyGesture(Key.Down)));
        }

        public int Value {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int MaximumValue {
            get { return (int)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public int MinimumValue {
            get { return (int)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        static object Coerce_Value(DependencyObject d, object baseValue) {
            // Make sure the Value is within Minimum+Maximum limits
            IntegerUpDown upDown = (IntegerUpDown)d;
            int value = (int)baseValue;
            int minValue = upDown.MinimumValue;
            int maxValue = upDown.MaximumValue;
            // Clamps to the maximum first, then to the minimum: with a range of 0..100, 150
            // becomes 100 and -5 becomes 0.
            return Math.Max(Math.Min(value, maxValue), minValue);
        }

        static object Coerce_MinimumValue(DependencyObject d, object baseValue) {
            // Make sure the Value is within Minimum+Maximum limits
            IntegerUpDown upDown = (IntegerUpDown)d;
            int value = (int)baseValue;
            int maxValue = upDown.MaximumValue;
            // A minimum above the current maximum is cut down to it; setting 120 while
            // MaximumValue is 100 stores 100.
            return Math.Min(value, maxValue);
        }

        static object Coerce_MaximumValue(DependencyObject d, object baseValue) {
            // Make sure the Value is within Minimum+Maximum limits
            IntegerUpDown upDown = (IntegerUpDown)d;
            int value = (int)baseValue;
            int minValue = upDown.MinimumValue;
            // A maximum below the current minimum is raised to it, so MinimumValue never exceeds
            // MaximumValue after either setter runs.
            return Math.Max(value, minValue);
        }

        /// <summary>
        /// Created once in the static constructor and shared by all instances; templates reach them
        /// through the read-only Increment and Decrement properties.
        /// </summary>
        private static RoutedCommand _incrementCommand;
        private static RoutedCommand _decrementCommand;

        public static RoutedCommand Increment {
            get { return _incrementCommand; }
        }

        public static RoutedCommand Decrement {
            get { return _decrementCommand; }
        }

        static void OnIncrementCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            IntegerUpDown clock = (IntegerUpDown)sender;
            // Reporting false at the limit greys out bound buttons instead of letting them step
            // into coercion.
            e.CanExecute = (clock.Value < clock.MaximumValue);
        }

        static void OnIncrementExecuted(object sender, ExecutedRoutedEventArgs e) {
            IntegerUpDown clock = (IntegerUpDown)sender;
            // The new value still goes through Coerce_Value.
            clock.Value = clock.Value + 1;
        }

        static void OnDecrementCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            IntegerUpDown clock = (IntegerUpDown)sender;
            e.CanExecute = (clock.Value > clock.MinimumValue);
        }

        static void OnDecrementExecuted(object sender, ExecutedRoutedEventArgs e) {
            IntegerUpDown clock = (IntegerUpDown)sender;
            clock.Value = clock.Value - 1;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            base.OnPreviewTextInput(e);

            int i;
            // Each text chunk must parse as an int on its own. Marking it handled keeps letters
            // and symbols away from any text element inside the control, and a minus sign typed
            // alone fails to parse, so it is blocked too.
            if (!int.TryParse(e.Text, out i)) {
                e.Handled = true;
            }
        }
    }
}
