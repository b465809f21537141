using UnityEngine;

namespace cytaLix.NL
{
	/// <summary>
	/// A selected part of the model; it can show the selection colour and give its own back.
	/// </summary>
	public class SelectedObject
	{
		private static readonly Color selectionColor = new Color(1f, 0.6f, 0f);

		private readonly GameObject gameObject;
		private readonly Renderer renderer;
		private Color color;

		public SelectedObject(GameObject go)
		{
			gameObject = go;
			renderer = go.GetComponent<Renderer>();
		}

		public string name { get { return gameObject.name; } }

		public Bounds Bounds
		{
			get { return renderer != null ? renderer.bounds : new Bounds(gameObject.transform.position, Vector3.zero); }
		}

		public void SetSelectionColor()
		{
			if (renderer != null)
			{
				color = renderer.material.color;
				renderer.material.color = selectionColor;
			}
		}

		public void ResetColor()
		{
			if (renderer != null)
				renderer.material.color = color;
		}
	}
}
