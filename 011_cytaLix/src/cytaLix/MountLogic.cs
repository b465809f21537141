using System.Collections.Generic;
using UnityEngine;

namespace cytaLix
{
	/// <summary>
	/// The assembly game: while the game runs, each click on a part of the model mounts it. When
	/// PartsToAssemble parts are mounted, tracking stops and the player is asked for a name.
	/// </summary>
	public class MountLogic : Singleton<MountLogic>
	{
		private readonly HashSet<Transform> mountedParts = new HashSet<Transform>();
		private int partsToAssemble;

		protected MountLogic() { }

		public int PartsToAssemble
		{
			get { return partsToAssemble; }
			set { partsToAssemble = value; mountedParts.Clear(); }
		}

		public bool ShowProgress { get; set; }

		public float Progress
		{
			get { return partsToAssemble > 0 ? Mathf.Max(0, (float)mountedParts.Count / partsToAssemble) : 0; }
		}

		void Update()
		{
			if (!ShowProgress || !Input.GetMouseButtonDown(0))
				return;

			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)
				&& hit.transform.GetComponentInParent<NL.Model>() != null
				&& mountedParts.Add(hit.transform)
				&& mountedParts.Count >= partsToAssemble)
			{
				ShowProgress = false;
				Singleton<Tracking>.Instance.StopTracking();
				Singleton<UI>.Instance.ShowEnterNamePanel();
			}
		}
	}
}
