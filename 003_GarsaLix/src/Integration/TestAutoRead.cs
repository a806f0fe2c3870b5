/*
 * Replays a recorded text file as if it were live table output. The first line becomes the title,
 * and each later line is handed out as one dealer message. Calls are paced so they are at least
 * the configured interval apart, and Initialize starts that pacing clock.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Threading;

namespace GarsaLix.Integration
{
	public class TestAutoRead : AutoRead, IDisposable
	{
		public TestAutoRead(IntPtr handle, string filename, TimeSpan interval) : base(handle)
		{
			Contract.Requires<ArgumentException>(handle != IntPtr.Zero);
			Contract.Requires<ArgumentException>(!String.IsNullOrEmpty(filename));
			Contract.Requires< ArgumentOutOfRangeException >(interval >= TimeSpan.Zero);

			_filename = filename;
			_interval = interval;

			_reader = new StreamReader(_filename);
			_title = _reader.ReadLine();
		}
		string oldstr = "";
		public override String GetTitle()
		{
			return _title;
		}
		public override bool Initialize()
		{
			_lastTime = DateTime.Now;
			return true;
		}
		public override String GetDealerMessage()
		{
			// Example: with a 2s interval and 0.5s since the last call, the reader sleeps 1.5s.
			// Past the interval the result is negative and there is no sleep.
			TimeSpan remainingTime = _interval - (DateTime.Now - _lastTime);
			if (remainingTime > TimeSpan.Zero)
				System.Threading.Thread.Sleep(remainingTime);

			_lastTime = DateTime.Now;

			// The end of the recording reads as the table window being gone.
			if (_reader.EndOfStream)
				return "err";

			return oldstr = _reader.ReadLine();
		}

		private string _filename;
		private TimeSpan _interval;
		private StreamReader _reader;
		private DateTime _lastTime;
		private string _title;

		public void Dispose()
		{
			if (_reader != null)
				_reader.Close();
		}
	}
}
