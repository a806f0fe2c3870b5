/*
 * Disposes two held objects, host then main, at most once, whether Dispose is called directly or
 * by the finalizer; later calls do nothing.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Threading;
using GarsaLix.DataTransfer;

namespace GarsaLix.Linq
{
	internal class WrapperLocker : IDisposable
	{
		private static readonly Action Nop = DoNothing;
		private IDisposable _host;
		private IDisposable _main;
		private Action _disposeAction;
		public WrapperLocker(IDisposable host, IDisposable main)
		{
			this._host = host;
			this._main = main;
			this._disposeAction = Release;
		}
		private void Release()
		{
			_host.Dispose();
			_main.Dispose();
		}
		private static void DoNothing() { }
		public void Dispose()
		{
			// The atomic swap hands Release to exactly one caller, even across threads; every
			// other caller gets Nop.
			var nextDispose = Interlocked.Exchange(ref this._disposeAction, Nop);
			nextDispose();
			GC.SuppressFinalize(this);
		}
		~WrapperLocker()
		{
			Dispose();
		}
	}
}
