/*
 * Wraps a disposable so that disposing first runs a callback, then disposes the wrapped object.
 * The atomic swap to a no-op lets the first Dispose or the finalizer do this, and later calls do
 * nothing.
 */
namespace GarsaLix.Collections {
	using System;
	using System.Diagnostics.Contracts;
	using System.Threading;

	public class LockerHook : IDisposable {
		IDisposable _main;
		Action _disposeAction, _onDispose;
		public LockerHook(IDisposable main, Action onDispose) {
			this._main = main;
			this._onDispose = onDispose;
			_disposeAction = Release;	//	delegate instance saving
		}
		void Release() {
			_onDispose();
			_main.Dispose();
		}
		static Action Nop = DoNothing;
		static void DoNothing() { }
		public void Dispose() {
			Action act = Interlocked.Exchange(ref this._disposeAction, Nop);	//	Replace with NOP to prevent reentrancy troubles.
			act();
			GC.SuppressFinalize(this);
		}
		~LockerHook() {
			Dispose();
		}
	}
}
