using UnityEngine;

namespace cytaLix
{
	/// <summary>
	/// Runs the frames at full rate while the navigation library reports motion, and at an idle
	/// rate otherwise.
	/// </summary>
	public class CPUManager : Singleton<CPUManager>
	{
		public delegate void PropertyChanged(string property, bool value, CPU_Flags flags);

		[SerializeField]
		private int idleFrameRate = 15;

		protected CPUManager() { }

		void OnEnable()
		{
			NL.NavLib.OnMotionChanged += NavLib_OnMotionChanged;
		}

		void OnDisable()
		{
			NL.NavLib.OnMotionChanged -= NavLib_OnMotionChanged;
		}

		private void NavLib_OnMotionChanged(string property, bool value, CPU_Flags flags)
		{
			Application.targetFrameRate = value ? -1 : idleFrameRate;
			if ((flags & CPU_Flags.RunInBackground) != 0)
				Application.runInBackground = value;
		}
	}
}
