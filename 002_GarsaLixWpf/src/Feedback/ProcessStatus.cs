/*
 * Snapshots a process's id, name, start time, memory, and thread and handle counts for feedback,
 * storing any read failure on the status instead of throwing it.
 */
using System;
using System.Diagnostics;

namespace GarsaLix.Wpf.Feedback
{
	public class ProcessStatus
	{
		/// <summary>
		/// Any failure while reading the process gives a status holding the values read so far
		/// and the exception.
		/// </summary>
		public static ProcessStatus FromProcess(Process process)
		{
			// A null process gives a null status, not an empty one.
			if (null == process)
				return null;

			var status = new ProcessStatus();
			try
			{
				// Values are read in order, and the first throw stops the rest, which keep their
				// defaults; StartTime, for one, throws for an exited process or one the caller
				// can't access.
				status.Id = process.Id;
				status.ProcessName = process.ProcessName;
				status.StartTime = process.StartTime;
				status.WorkingSet = process.WorkingSet64;
				status.PrivateMemorySize = process.PrivateMemorySize64;
				status.ThreadCount = process.Threads.Count;
				status.HandleCount = process.HandleCount;
			}
			catch (Exception ex)
			{
				status.ProcessStatusLoadException = ex;
			}
			return status;
		}

		public Exception ProcessStatusLoadException { get; set; }
		public int Id { get; set; }
		public String ProcessName { get; set; }
		public DateTime StartTime { get; set; }
		public long WorkingSet { get; set; }
		public long PrivateMemorySize { get; set; }
		public int ThreadCount { get; set; }
		public int HandleCount { get; set; }
	}
}
