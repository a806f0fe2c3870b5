using System;
using System.Threading;

namespace GarsaLix.Linq
{
	/// <summary>
	/// Releases the inner lists' locks, last taken first, and then the outer list's lock, at most once.
	/// </summary>
	internal class FlattenedLocker : IDisposable
	{
		private static readonly Action Nop = DoNothing;
		private IDisposable _main;
		private IDisposable[] _subs;
		private Action _disposeAction;
		public FlattenedLocker(IDisposable main, IDisposable[] subs)
		{
			this._main = main;
			this._subs = subs;
			this._disposeAction = Release;
		}
		private void Release()
		{
			for (int i = _subs.Length - 1; i >= 0; i--)
				_subs[i].Dispose();
			_main.Dispose();
		}
		private static void DoNothing() { }
		public void Dispose()
		{
			var nextDispose = Interlocked.Exchange(ref this._disposeAction, Nop);
			nextDispose();
			GC.SuppressFinalize(this);
		}
	}
}
