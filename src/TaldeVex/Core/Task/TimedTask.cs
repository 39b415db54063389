using System;
using System.Threading;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Task
{
	public class TimedTask : ITask
	{
		private readonly ITask task;
		private readonly string name;
		private readonly bool runOnce;
		private readonly int period;
		private DateTime nextExecutionTime;
		private bool running;
		private Boolean aborted;
		private Boolean? lastExecutionSuccess;
		private int executionsCount;
		private Thread taskThread;

		/// <summary>
		/// Period is in milliseconds and must not be negative. Zero is allowed only for a run-once
		/// task. A null name throws ArgumentNullException.
		/// </summary>
		public TimedTask (ITask task, string name, int period, DateTime firstExecutionTime, bool runOnce)
		{
			if (period < 0) {
				throw new ArgumentException ("Period is negative");
			}
			if (name == null) {
				throw new ArgumentNullException ("Name is null");
			}
			if (period == 0 && !runOnce) {
				throw new ArgumentException ("Period for repeated task is zero");
			}

			this.task = task;
			this.name = name;
			this.period = period;
			this.nextExecutionTime = firstExecutionTime;
			this.runOnce = runOnce;
			
			this.running = false;
			this.aborted = false;
			this.executionsCount = 0;
			
			CoreLogger.LogDebug (this, "Task [" + name + "]: Created (run-once=" + runOnce + ", first execution time=" + StringUtils.GetDateTimeTag (nextExecutionTime) + ")");
		}

		public DateTime NextExecutionTime {
			get {
				return nextExecutionTime;
			}
		}

		/// <summary>
		/// Thread entry point. It clears taskThread after the run, so a later Abort does not
		/// interrupt a finished thread.
		/// </summary>
		public void ExecuteForThreadStart ()
		{
			Execute ();
			taskThread = null;
		}

		/// <summary>
		/// Runs the wrapped task synchronously on the caller's thread. An aborted task returns
		/// false without running or counting the execution.
		/// </summary>
		public Boolean Execute ()
		{
			// if the task has been aborted then do not execute it.
			if (aborted) {
				return false;
			}
			
			running = true;
			executionsCount++;
			
			CoreLogger.LogDebug (this, "Task [" + name + "]: Execute (" + executionsCount + ") start");
			DateTime startTime = DateTime.Now;
			lastExecutionSuccess = task.Execute ();
			DateTime endTime = DateTime.Now;
			
			CoreLogger.LogDebug (this, "Task [" + name + "]: Execute (" + executionsCount + ") finished (success=" + lastExecutionSuccess + ") in " + (long)(endTime - startTime).TotalMilliseconds + "ms");
			
			running = false;
			// A run-once task keeps its first execution time.
			if (!runOnce) {
				// Measured from the end of this run, not from the scheduled time. With a 1000 ms
				// period and a 300 ms run, starts come about 1300 ms apart.
				nextExecutionTime = DateTime.Now.AddMilliseconds (period);
				CoreLogger.LogDebug (this, "Task [" + name + "]: Next execution at " + StringUtils.GetDateTimeTag (nextExecutionTime));
			}
			
			return lastExecutionSuccess.Value;
		}

		/// <summary>
		/// Abort this task to disable further executions. 
		/// </summary>
		public void Abort ()
		{
			// nothing to do if the task has already been aborted.
			if (aborted) {
				return;
			}

			// mark the task as aborted so that no further executions are performed.
			aborted = true;

			// if there is a task thread associated with this task, then try to interrupt it.
			if (taskThread != null) {
				try {
					// Interrupt takes effect only when the thread blocks in a sleep, wait or join.
					taskThread.Interrupt ();
				} catch (ApplicationException) {
					// ignore any interrupt exceptions as we are just trying to interrupt the thread so that the task terminates
					// a bit faster than it would otherwise. if things don't work out then that's fine as we have anyway marked
					// this task as canceled, so it won't be rescheduled.
				}
			}
			
			CoreLogger.LogDebug (this, "Task [" + name + "]: Aborted");
		}

		public Boolean Running {
			get {
				return running;
			}
		}

		public Boolean? LastExecutionSuccess {
			get {
				return lastExecutionSuccess;
			}
		}

		public bool RunOnce {
			get {
				return runOnce;
			}
		}

		public bool Aborted {
			get {
				return aborted;
			}
		}

		public int ExecutionsCount {
			get {
				return executionsCount;
			}
		}

		public Thread TaskThread {
			get {
				return taskThread;
			}
			set {
				taskThread = value;
			}
		}

	}
	
}
