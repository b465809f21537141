using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace cytaLix.NL
{
	/// <summary>
	/// Runs actions from the driver threads on the engine thread, in the next frame.
	/// </summary>
	public class MainThread : Singleton<MainThread>
	{
		private static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();

		protected MainThread() { }

		public static void Invoke(Action action)
		{
			actions.Enqueue(action);
		}

		void Update()
		{
			Action action;
			while (actions.TryDequeue(out action))
				action();
		}
	}

	public class MouseTask : IMouseTask
	{
		public MouseTask(Action action)
		{
			MouseAction = action;
			IsFinished = new AutoResetEvent(false);
		}

		public Action MouseAction { get; set; }

		public AutoResetEvent IsFinished { get; set; }
	}
}
