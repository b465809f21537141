/*
 * Measures one run: while tracking is on, each frame adds mouse travel, updates the elapsed time
 * and counts left and middle clicks. It also refreshes the labels and copies MountLogic's progress
 * into the bar. StartTracking resets the counters and must run first, because it sets m_cam.
 * StopTracking writes the final values to the PlayerPrefs keys that Score.InsertCurScore reads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cytaLix
{
	class Tracking : Singleton<Tracking>
	{
		[SerializeField]
		private Slider progressBar;
		[SerializeField]
		private Text clicksLabel;
        [SerializeField]
        private Text travelLabel;
		[SerializeField]
		private Text timeLabel;
		private int numClicks;
		private float distance;
		private float time;
		private float startTime;

		private Vector3 lastMousePos;

		private Camera m_cam;

		private bool tracking;

		protected Tracking() { }

		public void Update()
		{
			if (tracking)
			{
				Vector3 curMousePos = m_cam.ScreenToViewportPoint(Input.mousePosition);
				// Viewport coordinates run from 0 to 1, so moving across the full screen width
				// adds 1 × 10 = 10.
				distance += Vector3.Distance(lastMousePos, curMousePos) * 10.0f;
				lastMousePos = curMousePos;
				travelLabel.text = distance.ToString("0.00");

				time = Time.timeSinceLevelLoad - startTime;
				timeLabel.text = string.Format("{0:00}:{1:00}", (int)time / 60, (int)time % 60);

				// The right button, index 1, is not counted.
				if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(2))
				{
					numClicks++;
				}
				clicksLabel.text = numClicks + "";

				progressBar.value = Singleton<MountLogic>.Instance.Progress;
			}
		}

		public void StartTracking()
		{
			m_cam = Camera.main;

			numClicks = 0;
			distance = time = 0;
			PlayerPrefs.SetInt("clics", numClicks);
			PlayerPrefs.SetFloat("distance",distance);
			PlayerPrefs.SetFloat("time", time);

			// Seeding the last position here keeps the first tracked frame from counting a jump
			// from an older cursor position.
			lastMousePos = m_cam.ScreenToViewportPoint(Input.mousePosition);

			startTime = Time.timeSinceLevelLoad;

			tracking = true;
		}

		public void StopTracking()
		{
			tracking = false;

			// The bar is forced full when tracking stops, whatever progress was last copied.
			progressBar.value = 1;

			PlayerPrefs.SetInt("clics", numClicks);
			PlayerPrefs.SetFloat("distance", distance);
			PlayerPrefs.SetFloat("time", time);
		}

	}
}
