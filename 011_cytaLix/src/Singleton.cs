using UnityEngine;

namespace cytaLix
{
	/// <summary>
	/// One instance of T per scene: the one the scene holds, or else a new one on its own object.
	/// The scripts keep their constructors protected, so only the engine creates them.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
