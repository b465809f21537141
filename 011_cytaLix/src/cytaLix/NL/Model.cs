using System;
using UnityEngine;

namespace cytaLix.NL
{
	/// <summary>
	/// The navigated model: its bounds and the distance from which the camera sees it whole.
	/// OnLoaded is raised once the model is ready, on its first frame.
	/// </summary>
	public class Model : MonoBehaviour
	{
		public static event Action OnLoaded;

		/// <summary>
		/// The centre of the last loaded model.
		/// </summary>
		public static Vector3 startPosition;

		public Vector3 minBounds;
		public Vector3 maxBounds;

		private bool hasBounds;

		public bool IsModelLoaded { get; private set; }

		public float DistanceToCamera { get; private set; }

		public void SetBounds(Bounds bounds)
		{
			minBounds = bounds.min;
			maxBounds = bounds.max;
			hasBounds = true;
		}

		void Start()
		{
			if (!hasBounds)
			{
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(transform.position, Vector3.zero);
				foreach (Renderer r in renderers)
					bounds.Encapsulate(r.bounds);
				SetBounds(bounds);
			}
			startPosition = (minBounds + maxBounds) / 2f;
			// The bounding sphere fits the vertical field of view.
			DistanceToCamera = Mathf.Max((maxBounds - minBounds).magnitude / 2f, 0.1f) / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
			IsModelLoaded = true;
			if (OnLoaded != null)
				OnLoaded();
		}
	}
}
