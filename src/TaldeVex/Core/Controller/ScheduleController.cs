using System;
using System.Collections.Generic;
using TaldeVex.Core.Tools;
using System.Threading;
using TaldeVex.Core.Task;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Runs scheduled tasks from one background worker that wakes every 200 ms. Each due task gets
	/// its own background thread, so a slow task does not delay the others.
	/// </summary>
	public class ScheduleController : BaseController
	{
		private static readonly int TASK_WORKER_PERIOD = 200;
		private readonly object padlock = new object();
		private List<TimedTask> timedTasksList = new List<TimedTask>();
		private Thread taskWorker;
		private DateTime lastRun;

		#region Constructors
		public ScheduleController() : base()
		{
		}
		#endregion

		#region Public Methods


		/// <summary>
		/// Schedules the task, which will be executed according to the specified schedule.
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="name">Name.</param>
		public TimedTask ScheduleTask(ITask task, String name)
		{
			lock (padlock)
			{
				// Defaults to the time of the last worker pass, so the task counts as due on the
				// next pass.
				return this.ScheduleTask(task, name, lastRun);
			}
		}

		/// <summary>
		/// Schedules the task, which will be executed according to the specified schedule.
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="name">Name.</param>
		/// <param name="executionTime">Execution time.</param>
		public TimedTask ScheduleTask(ITask task, String name, DateTime executionTime)
		{
			
			TimedTask timedTask = new TimedTask(task, name, 0, executionTime, true);
			lock (padlock)
			{
				timedTasksList.Add(timedTask);
			}
			CoreLogger.LogDebug(this, "Scheduled task [" + name + "]. Execution time = [" + executionTime + "]");
			return timedTask;
		}

		/// <summary>
		/// Schedules the repeatable task, wich will be executed at fixed rate (period specified in milliseconds).
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="name">Name.</param>
		/// <param name="period">Period.</param>
		public TimedTask ScheduleTaskAtFixedRate(ITask task, String name, int period)
		{
			lock (padlock)
			{
				return this.ScheduleTaskAtFixedRate(task, name, period, lastRun);
			}
		}

		/// <summary>
		/// Schedules the task, which will be executed at fixed rate (period specified in milliseconds).
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="name">Name.</param>
		/// <param name="period">Period.</param>
		/// <param name="firstExecutionTime">First execution time.</param>
		public TimedTask ScheduleTaskAtFixedRate(ITask task, String name, int period, DateTime firstExecutionTime)
		{
			// A period shorter than the worker's 200 ms sleep could not be kept, because tasks are
			// only checked once per pass.
			if (period < TASK_WORKER_PERIOD)
			{
				throw new ArgumentException("Period is less than Task Worker period");
			}

			TimedTask timedTask = new TimedTask(task, name, period, firstExecutionTime, false);

			lock (padlock)
			{
				timedTasksList.Add(timedTask);
			}
			CoreLogger.LogDebug(this, "Scheduled task at fixed rate [" + name + "]. First execution time = [" + firstExecutionTime + "] Period = [" + period + "]");

			return timedTask;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Contains the code of manager for launch of all scheduled tasks.
		/// This method checks current time every taskWorkerPeriod milliseconds.
		/// Each task which should be executed running asynchronously. 
		/// </summary>
		private void Run()
		{
			CoreLogger.LogDebug(this, "Task Worker started");
			while (true)
			{
				Thread.Sleep(TASK_WORKER_PERIOD);
				List<Thread> threadsToRun = new List<Thread>();
				// The task list is only touched under padlock. Task threads are started after the
				// lock is released.
				lock (padlock)
				{
					DateTime currentTime = DateTime.Now;
					List<TimedTask> deleteTask = new List<TimedTask>();
					foreach (TimedTask timedTask in timedTasksList)
					{
						if (timedTask.Aborted)
						{
							deleteTask.Add(timedTask);
						}
						else
						{
							// A task whose previous run is still going is skipped, so a fixed-rate
							// task never overlaps itself.
							if (timedTask.Running)
								continue;

							// A task is due when its time has passed. A repeated task's time must
							// also not be earlier than the previous pass; a run-once task due
							// earlier still runs.
							if ((currentTime > timedTask.NextExecutionTime) && (timedTask.RunOnce || timedTask.NextExecutionTime >= lastRun))
							{
								if (timedTask.RunOnce)
								{
									deleteTask.Add(timedTask);
								}
								if (timedTask.Aborted)
								{
									continue;
								}
								Thread thread = new Thread(timedTask.ExecuteForThreadStart);
								timedTask.TaskThread = thread;
								threadsToRun.Add(thread);
							}
						}
					}
					// Tasks are removed after the loop because a List cannot change while it is
					// enumerated.
					foreach (TimedTask timedTask in deleteTask)
					{
						timedTasksList.Remove(timedTask);
					}
					// Set inside the lock, so ScheduleTask callers that default to lastRun read a
					// consistent value.
					lastRun = currentTime;
				}
				foreach (Thread thread in threadsToRun)
				{
					thread.IsBackground = true;
					thread.Start();
				}
			}
		}
		#endregion

		#region Object life cycle: Finalize, AbortAllTasks

		~ScheduleController()
		{
			if (this.taskWorker != null)
			{
				// Interrupt wakes the worker out of Thread.Sleep with an exception that Run does
				// not catch, which ends the loop.
				this.taskWorker.Interrupt();
				this.AbortAllTasks();
			}
		}

		#endregion

		#region Public methods

		public void AbortAllTasks()
		{
			CoreLogger.LogDebug(this, "Aborting all tasks");
			lock (padlock)
			{
				foreach (TimedTask timedTask in timedTasksList)
				{
					timedTask.Abort();
				}
			}
		}

		#endregion

		#region Method of BaseController

		public override void Initialize()
		{
			CoreLogger.LogInfo(this, "Initializing");
			// Starts at now, so tasks scheduled before this point with the default time count from
			// here.
			lastRun = DateTime.Now;
			taskWorker = new Thread(new ThreadStart(Run));
			taskWorker.Priority = System.Threading.ThreadPriority.AboveNormal;
			taskWorker.IsBackground = true;
			taskWorker.Start();
		}
		#endregion
	}
}
