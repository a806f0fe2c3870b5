/*
 * Keeps a window that is hidden rather than closed when the user closes it, so it can be shown
 * again. Only ForceClose really closes it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GarsaLix.Wpf
{
	/// <summary>
	/// Interaction logic for InspectorWindow.xaml
	/// </summary>
	public partial class InspectorWindow : Window
	{
		private Boolean _forceClose;

		public InspectorWindow()
		{
			InitializeComponent();
		}


		private void InspectionCommands_ShowInspector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Disables the show-inspector command while this window handles it, so it cannot run
			// from here.
			e.CanExecute = false;
			e.Handled = true;
		}

		private void InspectionCommands_ShowInspector_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}

		public void ForceClose()
		{
			_forceClose = true;
			Close();
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Cancels an ordinary close and hides the window instead. The close goes through only
			// after ForceClose has set the flag.
			if (!_forceClose)
			{
				e.Cancel = true;
				Visibility = System.Windows.Visibility.Hidden;
			}
			base.OnClosing(e);
		}
	}
}
