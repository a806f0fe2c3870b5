/*
 * Wraps another AutoRead, passing title, initialization and dealer messages through to it while
 * keeping a bounded, timestamped queue of the latest non-empty dealer messages. Each
 * GetDealerMessage call reads from the source, records the result and returns it unchanged.
 * Initialize clears the queue and stamps the reset time before initializing the source. The queue
 * and that time are only touched under a lock on the queue, so readers get array snapshots;
 * ToString formats one with elapsed times, and Dispose disposes the source when it is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Threading;

namespace GarsaLix.Integration
{
  public sealed partial class BacklogAutoRead : AutoRead, IDisposable
  {
    public DateTime Initialized { get { return _initialized; } }
    public Int32 MaxBacklogSize { get { return _maxBacklogSize; } }

    /// <summary>
    /// Defaults to keeping the 30 most recent messages.
    /// </summary>
    public BacklogAutoRead(AutoRead source)
      : this(source, 30)
    { }

    /// <summary>
    /// The base receives the source's handle, so Handle in the trace lines identifies the wrapped
    /// reader.
    /// </summary>
    public BacklogAutoRead(AutoRead source, Int32 maxBacklogSize)
      : base(source.Handle)
    {
      _source = source;
      _maxBacklogSize = maxBacklogSize;
      _backlog = new Queue<KeyValuePair<DateTime, String>>();
    }

    public override string GetTitle()
    {
      return _source.GetTitle();
    }

    public override bool Initialize()
    {
      Trace.WriteLine(String.Format("BacklogAutoRead 0x{0:x16} initializing.", Handle));
      // The backlog is reset before the source initializes, so even if the source's Initialize
      // fails the queue is empty and the time is new.
      this.ResetBacklog();
      Trace.WriteLine(String.Format("BacklogAutoRead 0x{0:x16}  initialized.", Handle));
      return this._source.Initialize();
    }

    public override string GetDealerMessage()
    {
      // After Dispose the source is already disposed, so reading a message throws here instead of
      // calling it.
      if (disposed)
        throw new ObjectDisposedException(typeof(BacklogAutoRead).FullName);
      var msg = _source.GetDealerMessage();
      AddMessage(msg);
      return msg;
    }

    private void AddMessage(String message)
    {
      this.AddMessage(message, DateTime.Now);
    }

    private void AddMessage(String message, DateTime timestamp)
    {
      // Null or empty messages are still returned to the caller but never recorded.
      if (String.IsNullOrEmpty(message))
        return;
      lock (_backlog)
      {
        // Evicts the oldest entry once full, e.g. with capacity 30 the 31st message drops the
        // first. With a capacity of 0 the Count guard still lets one entry in, so only the latest
        // message is kept.
        if (_backlog.Count >= _maxBacklogSize && _backlog.Count > 0)
          _backlog.Dequeue();
        _backlog.Enqueue(new KeyValuePair<DateTime, String>(timestamp, message));
      }
    }

    public IEnumerable<KeyValuePair<DateTime, String>> GetBacklog()
    {
      IEnumerable<KeyValuePair<DateTime, String>> retVal;
      // ToArray copies inside the lock, so callers can enumerate the result while new messages
      // keep arriving.
      lock (_backlog)
        retVal = _backlog.ToArray();
      return retVal;
    }

    private void ResetBacklog()
    {
      lock (_backlog)
      {
        this._backlog.Clear();
        this._initialized = DateTime.Now;
      }
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      DateTime initialized;
      IEnumerable<KeyValuePair<DateTime, String>> backlog;
      // Both values are copied under one lock so the elapsed times match the initialization that
      // produced these messages.
      lock (_backlog)
      {
        initialized = _initialized;
        backlog = _backlog.ToArray();
      }
      // A failing GetTitle is caught so that ToString never throws on that account.
      try
      {
        sb.AppendFormat("AutoRead for: {0}", this.GetTitle());
      }
      catch (Exception ex)
      {
        sb.AppendFormat("AutoRead for unknown table; could not retrieve table title due to exception: {0}", ex.Message);
      }
      sb.AppendLine();
      sb.AppendFormat("Initialized at {0}", initialized);
      sb.AppendLine();
      foreach (var m in backlog)
      {
        var ts = m.Key;
        var msg = m.Value;
        // Elapsed since reset, e.g. initialized 10:00:00 and message at 10:00:05 gives 00:00:05;
        // both use local time.
        var el = ts - initialized;
        sb.AppendFormat("{0} {1} {2}", ts, el, msg);
        sb.AppendLine();
      }
      return sb.ToString();
    }

    private Queue<KeyValuePair<DateTime, String>> _backlog;
    private AutoRead _source;
    private Int32 _maxBacklogSize;
    private DateTime _initialized;
    #region IDisposable Members

    /// <summary>
    /// Set on the first Dispose so later calls do nothing.
    /// </summary>
    private bool disposed;
    public void Dispose()
    {
      if (!disposed)
      {
        Trace.WriteLine(String.Format("BacklogAutoRead 0x{0:x16} disposing.", Handle));
        disposed = true;
        // Only a source that implements IDisposable is disposed.
        if (_source as IDisposable != null)
          ((IDisposable)_source).Dispose();
        Trace.WriteLine(String.Format("BacklogAutoRead 0x{0:x16} disposed.", Handle));
      }
    }

    #endregion
  }
}
