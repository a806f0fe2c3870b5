/*
 * Turns the callback-based native EnumWindows into a pull-style enumerator of window handles. The
 * first MoveNext starts a background thread that runs EnumWindows. The callback publishes each
 * handle and then blocks on an event until the next MoveNext releases it, so the two threads take
 * turns. An integer state, changed by compare-and-swap, tells each side whether a value is ready,
 * being fetched, finished, resetting or disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GarsaLix.InteropServices;
using IntPtr = System.IntPtr;

namespace GarsaLix.InteropServices {
	class WindowEnumerator : IEnumerator<IntPtr> {
		private const int BlankState = 0;
		private const int HaveValueState = 1;
		private const int GettingNextValueState = 2;
		private const int GettingFirstValueState = 3;
		private const int HaveNoMoreValuesState = 4;
		private const int ResettingState = 5;
		private const int DisposedState = 6;

		/// <summary>
		/// Holds one of the state constants above and is read and written from both the caller's
		/// thread and the enumeration thread.
		/// </summary>
		private int _state;

		/// <summary>
		/// Kept in a field so the delegate passed to native code stays reachable for the whole
		/// enumeration.
		/// </summary>
		private EnumWindowsProc _callback;
		private bool _hasValue;
		private bool _wantNext;
		private IntPtr _current;

		private AutoResetEvent _moveNext = new AutoResetEvent(false);

		public WindowEnumerator() {            
			this._callback = EnumWindowCallBack;
		}

		public IntPtr Current {
			get {
				if (!_hasValue) {
					throw new InvalidOperationException();
				}
				return _current;
			}
		}

		public void Dispose() {            
			CancelEnum();            
			while (!TryChangeState(ref _state, BlankState, DisposedState)) {}
		}

		object System.Collections.IEnumerator.Current {
			get { return Current; }
		}

		public bool MoveNext() {
			GetNextValue();
			return _hasValue;
		}

		public void Reset() {
			CancelEnum();
		}

		private bool EnumWindowCallBack(IntPtr hWnd, IntPtr lParam) {
			_hasValue = true;
			_current = hWnd;
			// This is a plain write rather than a compare-and-swap. The caller is spinning in
			// GetNextValue, waiting for the state to leave GettingFirstValueState or
			// GettingNextValueState.
			_state = HaveValueState;
			
			_moveNext.WaitOne();

			return _wantNext;            
		}

		internal void EnumWindows() {            
			NativeMethods.EnumWindows(_callback, IntPtr.Zero);
			GC.KeepAlive(_callback);
			
			_hasValue = false;
			EnumFinished();
		}

		private bool TryChangeState(ref int state, int comparand, int value) {
			return Interlocked.CompareExchange(ref state, value, comparand) == comparand;
		}

		private void GetNextValue() {
			while (true) {				
				// Blank means no enumeration thread exists yet, so the first call starts one.
				if (TryChangeState(ref _state, BlankState, GettingFirstValueState)) {
					new Thread(EnumWindows) { IsBackground = true }.Start();
				} else if (TryChangeState(ref _state, HaveValueState, GettingNextValueState)) {
					// Releases the callback blocked in WaitOne so the native enumeration moves on
					// to the next window.
					_moveNext.Set();
				} else {
					switch (_state) {
					case HaveNoMoreValuesState:
						return;
					case DisposedState:
						throw new ObjectDisposedException(GetType().FullName);
					// The three in-progress states busy-wait until the other thread moves the
					// state on.
					case ResettingState:
						continue;
					case GettingFirstValueState:					
						continue;
					case GettingNextValueState:
						continue;
					}
				}				
			}
		}

		private void GotNextValue(IntPtr value) {
			_current = value;

			do {
				if (TryChangeState(ref _state, GettingFirstValueState, HaveValueState)) {
					return;
				}
			} while (!TryChangeState(ref _state, GettingNextValueState, HaveValueState));
		}

		private void EnumFinished() {
			do {
				if (TryChangeState(ref _state, GettingFirstValueState, HaveNoMoreValuesState)) {
					return;
				}
			} while (!TryChangeState(ref _state, GettingNextValueState, HaveNoMoreValuesState));
		}

		private void CancelEnum() {
			while (true) {
				_wantNext = false;
				if (!TryChangeState(ref _state, GettingFirstValueState, ResettingState))
					if (!TryChangeState(ref _state, GettingNextValueState, ResettingState))
						if (!TryChangeState(ref _state, HaveValueState, ResettingState))
							if (!TryChangeState(ref _state, HaveNoMoreValuesState, ResettingState))
								if (TryChangeState(ref _state, BlankState, BlankState))
									break;
								else if (TryChangeState(ref _state, DisposedState, DisposedState))
									throw new ObjectDisposedException(GetType().FullName);
				
			}
		}
	}
}
