/*
 * Entry point that allows only one running instance. It creates a named mutex and runs App only if
 * this process was the one that created it; otherwise it activates another process with the same
 * name.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using GarsaLix.Linq;

namespace GarsaLix.Wpf
{
	internal class Singleton
	{
		private const string uniqueName = "GarsaLix{345ae792-e322-465b-8291-d1c99fee90e3}";

		[STAThread]
		public static void Main()
		{
			bool isOnlyInstance;
			// The using block keeps the mutex alive for the whole of Run, so a second launch still
			// sees the name in use.
			using (Mutex mtx = new Mutex(true, uniqueName, out isOnlyInstance))
			{
				if (isOnlyInstance)
				{
					new App().Run();
				}
				else
				{
					Process current = System.Diagnostics.Process.GetCurrentProcess();
					// Picks the first other process with this process's name, if there is one.
					Process firstInstance =
						Process.GetProcessesByName(current.ProcessName)
						.FirstOrDefault(p => p.Id != current.Id);
					if (firstInstance != null)
					{
						firstInstance.Activate();
					}
				}
			}
		}
	}
}
