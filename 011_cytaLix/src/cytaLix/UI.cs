/*
 * Drives the screen flow: choose parts, start, play, enter a name, see results, and restart. Start
 * instantiates the gameplay prefab and hands its child tagged "Model" to NavLib. It then shows
 * only the blur and parts-chooser panels. Each later step hides the current panel and shows the
 * next one, starting or stopping Tracking and NLSettings input on the way. Restart destroys the
 * gameplay instance and runs Start again for a fresh round.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace cytaLix
{
	[System.Flags]
	public enum CPU_Flags
	{
		/// <summary>
		/// FPS is 0, so All equals RunInBackground, which is 1.
		/// </summary>
		FPS = 0,
		RunInBackground = 1 << 0,
		All = FPS | RunInBackground
	}

	public class UI : Singleton<UI>
	{
		[SerializeField]
		private GameObject blurPanel;
		[SerializeField]
		private GameObject choosePartsPanel;
		[SerializeField]
		private GameObject startPanel;
		[SerializeField]
		private GameObject inGamePanel;
		[SerializeField]
		private GameObject enterNamePanel;
		[SerializeField]
		private Text playerName;
		[SerializeField]
		private GameObject resultsPanel;

		[SerializeField]
		private GameObject gamePlayPrefab;

		private GameObject gamePlayInstance;

		protected UI() { }

		void Start()
		{
			// initially load up model again
			gamePlayInstance = Instantiate(gamePlayPrefab);
			// find model gameobject
			GameObject model = null;
			// Only direct children are searched. If several carry the tag, the last one wins; if
			// none does, model stays null.
			foreach (Transform t in gamePlayInstance.transform)
			{
				if (t.CompareTag("Model"))
				{
					model = t.gameObject;
				}
			}
			NL.NavLib.LoadNavLib();
			NL.NavLib.SetModelToGameObject(model);



			startPanel.SetActive(false);
			inGamePanel.SetActive(false);
			enterNamePanel.SetActive(false);
			resultsPanel.SetActive(false);
			blurPanel.SetActive(true);
			choosePartsPanel.SetActive(true);
		}

		public void ChooseParts(int parts)
		{
			Singleton<MountLogic>.Instance.PartsToAssemble = parts;
			// The part count is stored so Score.InsertCurScore can record it with the run.
			PlayerPrefs.SetInt("PartCount", parts);
			choosePartsPanel.SetActive(false);
			startPanel.SetActive(true);
		}

		public void StartGame()
		{
			// Start visualize progress fill amount
			Singleton<MountLogic>.Instance.ShowProgress = true;

			// start obviro input
			NL.NLSettings.IsActive = true;

			Singleton<Tracking>.Instance.StartTracking();

			blurPanel.SetActive(false);
			startPanel.SetActive(false);
			inGamePanel.SetActive(true);
		}

		public void ShowEnterNamePanel()
		{
			inGamePanel.SetActive(false);
			blurPanel.SetActive(true);
			enterNamePanel.SetActive(true);

			InputField input = playerName.transform.parent.GetComponent<InputField>();
			EventSystem.current.SetSelectedGameObject(input.gameObject);
			// Selecting the field and faking a click focuses the input field, so the player can
			// type without clicking it first.
			input.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		public void EnterName()
		{
			// An empty name keeps the panel open and saves nothing.
			if (playerName.text != string.Empty)
			{
				PlayerPrefs.SetString("PlayerName", playerName.text);
				enterNamePanel.SetActive(false);
				resultsPanel.SetActive(true);
				Singleton<Score>.Instance.SetButtonVisibility(false);

				// Loading comes first so the stored list is not overwritten; the new run is
				// appended after the loaded entries and saved before display.
				Singleton<Score>.Instance.LoadScores();
				Singleton<Score>.Instance.InsertCurScore();
				Singleton<Score>.Instance.SaveScores();
				Singleton<Score>.Instance.ShowResults();
			}
		}

		public void Restart()
		{
			// stop obviro input
			NL.NLSettings.IsActive = false;

			// destroy animations
			if (gamePlayInstance)
			{
				// Destroy takes effect at the end of the frame, so the old instance still exists
				// while Start creates the new one.
				Destroy(gamePlayInstance);
			}

			Start();
		}
	}
}
