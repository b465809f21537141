using UnityEngine;

namespace cytaLix.NL
{
	public static class NLSettings
	{
		private static bool isPerspective = true;

		/// <summary>
		/// The navigation library serves the driver only while this is set.
		/// </summary>
		public static bool IsActive { get; set; }

		/// <summary>
		/// A change switches the camera projection.
		/// </summary>
		public static bool IsPerspective
		{
			get { return isPerspective; }
			set
			{
				if (isPerspective == value)
					return;
				isPerspective = value;
				NavLib.ChangeProjection();
			}
		}

		public static bool UseSelectionColor = true;

		public static string ProgramName { get { return Application.productName; } }

		public static bool WriteLog { get { return Debug.isDebugBuild; } }
	}
}
