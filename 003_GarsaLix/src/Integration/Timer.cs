using System;
using System.Threading;
using ThreadingTimer = System.Threading.Timer;

namespace GarsaLix.Integration
{
	/// <summary>
	///  Provides a multithreaded <see cref="IDisposable"/> <see cref="System.Threading.Timer"/>.
	/// </summary>
	/// <remarks>
	///  <para>	
	///   The timer will call the Elapsed event on the default thread pool.
	///   The callback will be invoked after <see cref="DueTime"/>.
	///   Afterwards the callback will be invoked periodically by the value of <see cref="Interval"/>,
	///   until the timer <see cref="IsEnabled"/> is set to <see langword="false"/>.
	///   If <see cref="Interval"/> is set while the timer is enabled,
	///   the timer is restarted and the next callback occurs after the new interval.
	///  </para>
	///  <para>
	///   If <see cref="IsEnabled"/> is set to <see langword="false"/>,
	///   no further callbacks will occur until it is reenabled.
	///  </para>
	///  <para>
	///   If you create multiple instances of <see cref="System.Threading.Timer"/>,
	///   the Windows operating system determines how much time is allocated to each instance.
	///   Additional overhead is also introduced with each new instance due to synchronization.
	///   Timers created by using the <see cref="ThreadingTimer"/> class still rely upon the Windows operating system.
	///   In situations where the resolution of the Windows operating system timer (nominally 10-15 milliseconds)
	///   is unacceptable, multimedia timers are available.
	///  </para>
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class Timer : IDisposable
	{
		/// <summary>
		/// Raised on a thread-pool thread; handlers must not assume the UI thread.
		/// </summary>
		public event EventHandler Elapsed;

		public Timer()
			: this (null)
		{
		}

		public Timer(string name)
		{
			this._name = name;

			// The timer starts disabled and stays idle until IsEnabled is set to true.
			this._scanEnabled = false;
			this._interval = DefaultInterval;

			// This constructor creates the timer with an infinite due time, so nothing fires
			// before IsEnabled is set.
			this._timer = new ThreadingTimer(Scan);
		}

		/// <summary>
		///  The interval the scanner runs.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		///  The timer is disposed.
		/// </exception>
		public TimeSpan Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				if (disposed)
				{
					throw new ObjectDisposedException(typeof (Timer).FullName);
				}

				if (_interval != value)
				{
					_interval = value;

					lock (_timer)
					{
						if (_scanEnabled)
						{
							// Only the next single callback is rescheduled; Scan re-arms each
							// later callback itself.
							_timer.Change(_interval, DisabledInterval);
						}
					}
				}
			}
		}

		public TimeSpan DueTime
		{
			get
			{
				return _dueTime;
			}
			set
			{
				_dueTime = value;
			}
		}

		/// <summary>
		///  Start or stop scanning.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		///  The timer is disposed.
		/// </exception>
		public bool IsEnabled
		{
			get
			{
				return _scanEnabled;
			}
			set
			{
				if (disposed)
				{
					throw new ObjectDisposedException(typeof (Timer).FullName);
				}

				// Setting the current value again is ignored, so the pending callback is not
				// pushed back.
				if (_scanEnabled != value)
				{
					_scanEnabled = value;

					lock (_timer)
					{
						if (_scanEnabled)
						{
							// Re-enabling waits DueTime, not Interval, before the first callback.
							_timer.Change(_dueTime, DisabledInterval);
						}
						else
						{
							// A period of -1 ms stops the timer without disposing it.
							_timer.Change(DisabledInterval, DisabledInterval);
						}
					}
				}
			}
		}

		private void Scan(object state)
		{
			EventHandler handler = Elapsed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}

			// The timer is re-armed only after the handlers return, so callbacks never overlap.
			// The interval runs from the end of one handler to the next callback, e.g. a 300 ms
			// handler with a 1 s interval gives about 1.3 s between starts.
			lock (_timer)
			{
				if (_scanEnabled)
				{
					_timer.Change(_interval, DisabledInterval);
				}
			}
		}

		private static readonly TimeSpan DefaultInterval = new TimeSpan(0, 0, 1);
		/// <summary>
		/// -10000 ticks is -1 ms, which Timer.Change treats as "never".
		/// </summary>
		private static readonly TimeSpan DisabledInterval = new TimeSpan(-10000L);

		public void Dispose()
		{
			// A second Dispose call does nothing.
			if (!disposed)
			{
				disposed = true;

				_timer.Dispose();
			}
		}

		private bool _scanEnabled;
		private TimeSpan _interval;
		private string _name;
		private TimeSpan _dueTime;
		private ThreadingTimer _timer;
		private bool disposed;
	}
}
