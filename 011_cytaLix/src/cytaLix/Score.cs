/*
 * Keeps the list of finished runs and stores it in PlayerPrefs under "ScoreValues" as one string
 * of "name,clicks,time,travel,parts;" entries. LoadScores rebuilds the list from that string,
 * InsertCurScore appends the run that Tracking and UI wrote to PlayerPrefs, and SaveScores writes
 * the list back. SortBy and ShowResults order the list and rebuild one ResultItem row per entry
 * under content. The single remove button is parented into a row while hovered. ShowResults and
 * RemoveItem therefore move it back to the root before destroying rows, so it is not destroyed
 * along with them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace cytaLix
{
	[System.Serializable]
	public class ScoreValue
	{
		public string m_sName;
		public int m_iClicks;
		public float m_fTime;
		public float m_fTravel;
		public int m_iPartCount;

		public ScoreValue(string _sName, int _iClicks, float _fTime, float _fTravel, int _iPartCount)
		{
			m_sName = _sName;
			m_iClicks = _iClicks;
			m_fTime = _fTime;
			m_fTravel = _fTravel;
			m_iPartCount = _iPartCount;
		}

		public override string ToString()
		{
			// The invariant culture keeps a comma out of the decimals. Separators in the name are
			// replaced by spaces so LoadScores can parse the entry.
			return m_sName.Replace(',', ' ').Replace(';', ' ') + "," + m_iClicks + "," + m_fTime.ToString(CultureInfo.InvariantCulture) + "," + m_fTravel.ToString(CultureInfo.InvariantCulture) + "," + m_iPartCount + ";";
		}
	}

	class CompareName : IComparer<ScoreValue>
	{
		public int Compare(ScoreValue obj1, ScoreValue obj2)
		{
			// string.CompareTo compares using the current culture, so name order can differ
			// between systems.
			return obj1.m_sName.CompareTo(obj2.m_sName);
		}
	}

	class CompareClicks : IComparer<ScoreValue>
	{
		public int Compare(ScoreValue obj1, ScoreValue obj2)
		{
			return obj1.m_iClicks.CompareTo(obj2.m_iClicks);
		}
	}

	class CompareTime : IComparer<ScoreValue>
	{
		public int Compare(ScoreValue obj1, ScoreValue obj2)
		{
			return obj1.m_fTime.CompareTo(obj2.m_fTime);
		}
	}

	class CompareTravel : IComparer<ScoreValue>
	{
		public int Compare(ScoreValue obj1, ScoreValue obj2)
		{
			return obj1.m_fTravel.CompareTo(obj2.m_fTravel);
		}
	}

	class CompareParts : IComparer<ScoreValue>
	{
		public int Compare(ScoreValue obj1, ScoreValue obj2)
		{
			return obj1.m_iPartCount.CompareTo(obj2.m_iPartCount);
		}
	}

	internal class Score : Singleton<Score>
	{
		private List<ScoreValue> m_ScoreValues = new List<ScoreValue>();
		[SerializeField]
		private RectTransform content;	// Collection Result Item
		[SerializeField]
		private Font font;				// Font for Item Text
		[SerializeField]
		private GameObject removeButton;// Target for Remove Button
		[SerializeField]
		private bool m_bAsc = true;		// Sortier Reihenfolge
		[SerializeField]
		private string m_CurSort = string.Empty; // Sortier Kriterium

		protected Score() { }

		public Font Font { get { return font; } }
		public GameObject RemoveButton { get { return removeButton; } }


		private void Update()
		{
			// Alt must be held while D is pressed in the same frame; this wipes every stored
			// score.
			if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.D))
			{
				// Scores löschen
				PlayerPrefs.DeleteKey("ScoreValues");
				m_ScoreValues.Clear();
				// This writes an empty string back under the key, so HasKey stays true, but
				// LoadScores finds no entries.
				SaveScores();
				ShowResults();
			}
		}

		public void LoadScores()
		{
			// Clearing first means a second load replaces the list instead of appending
			// duplicates.
			m_ScoreValues.Clear();

			if (PlayerPrefs.HasKey("ScoreValues"))
			{
				string sSaveStuff = PlayerPrefs.GetString("ScoreValues");
				// RemoveEmptyEntries drops the empty piece after the final ';', so
				// "Ann,12,95.5,3.2,4;" yields one entry.
				string[] sScoreValues = sSaveStuff.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < sScoreValues.Length; i++)
				{
					string[] sScoreValue = sScoreValues[i].Split(new char[] { ',' });

					// Entries with fewer than five fields are skipped. Extra fields are ignored. A
					// non-numeric field makes Parse throw and stops the load.
					if (sScoreValue.Length < 5)
						continue;

					// Parsing with the invariant culture matches the format that
					// ScoreValue.ToString writes.
					m_ScoreValues.Add(new ScoreValue(sScoreValue[0], int.Parse(sScoreValue[1]), float.Parse(sScoreValue[2], CultureInfo.InvariantCulture), float.Parse(sScoreValue[3], CultureInfo.InvariantCulture), int.Parse(sScoreValue[4])));
				}
			}
		}

		public void SaveScores()
		{
			StringBuilder ScoreValues = new StringBuilder();
			foreach (ScoreValue cur in m_ScoreValues)
			{
				ScoreValues.Append(cur.ToString());
			}
			PlayerPrefs.SetString("ScoreValues", ScoreValues.ToString());
		}

		public void InsertCurScore()
		{
			// These keys are filled by Tracking.StopTracking, UI.ChooseParts and UI.EnterName;
			// missing numeric keys default to 0.
			m_ScoreValues.Add(
				new ScoreValue(
					PlayerPrefs.GetString("PlayerName"),
					PlayerPrefs.GetInt("clics", 0),
					PlayerPrefs.GetFloat("time", 0.0f),
					PlayerPrefs.GetFloat("distance", 0.0f),
					PlayerPrefs.GetInt("PartCount", 0)
				)
			);
		}

		public void SortBy(string _SortPart)
		{
			switch (_SortPart)
			{
				case "Name":
					m_ScoreValues.Sort(new CompareName());
					break;

				case "Clicks":
					m_ScoreValues.Sort(new CompareClicks());
					break;

				case "Time":
					m_ScoreValues.Sort(new CompareTime());
					break;

				case "Travel":
					m_ScoreValues.Sort(new CompareTravel());
					break;
				
				case "Parts":
					m_ScoreValues.Sort(new CompareParts());
					break;
			}

			// Choosing the same criterion again flips the direction. A new criterion always starts
			// ascending, so Time, Time, Time gives ascending, descending, ascending.
			m_bAsc = (m_CurSort == _SortPart) ? !m_bAsc : true;
			m_CurSort = _SortPart;
			// An unknown criterion leaves the order unsorted, but the direction flag and the
			// reverse still apply.
			if (!m_bAsc) m_ScoreValues.Reverse();

			ShowResults();
		}

		public void ShowResults()
		{
			// Clear Items
			if (removeButton.transform.IsChildOf(content))
			{
				removeButton.transform.SetParent(transform.root);
				SetButtonVisibility(false);
			}
			// The loop runs backwards because DestroyImmediate shrinks childCount at once, which
			// would shift the indices of a forward loop.
			for (int i = content.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(content.GetChild(i).gameObject);
			}

			foreach (ScoreValue s in m_ScoreValues)
			{
				GameObject itemGO = new GameObject(s.m_sName);

				itemGO.transform.SetParent(content);
				itemGO.AddComponent<ResultItem>().ScoreValue = s;
			}

			SetContentHeight();
		}

		/// <summary>
		/// Setzt Sichtbarkeit des X - Buttons.
		/// </summary>
		/// <param name="visible">Ist der XButton sichtbar ?</param>
		public void SetButtonVisibility(bool visible)
		{
			removeButton.GetComponent<Button>().interactable = visible;
			removeButton.GetComponent<Image>().enabled = visible;
		}

		public void RemoveItem()
		{
			// The button is only inside a row after ResultItem.OnPointerEnter. List.Remove uses
			// reference equality here, so only this exact entry goes, even if another has
			// identical values.
			ScoreValue s = removeButton.GetComponentInParent<ResultItem>().ScoreValue;
			m_ScoreValues.Remove(s);

			GameObject itemGO = removeButton.transform.parent.gameObject;

			removeButton.transform.SetParent(transform.root);
			SetButtonVisibility(false);
			DestroyImmediate(itemGO);

			SetContentHeight();
			SaveScores();
		}

		private void SetContentHeight()
		{
			// 36 matches ResultItem's row height, so 5 entries give a content height of 180.
			content.sizeDelta = new Vector2(0, m_ScoreValues.Count * 36);
		}
	}
}
