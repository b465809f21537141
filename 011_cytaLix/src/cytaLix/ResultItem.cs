/*
 * Builds one row of the results table from a ScoreValue and lets the row show the shared remove
 * button while hovered. Assigning ScoreValue lays out the row and adds five text cells: name,
 * clicks, time, travel and part count. Entering the row moves the Score singleton's remove button
 * into it and enables it. Leaving the row moves the button back under the scene root and hides it,
 * so RemoveItem can find the hovered row through the button's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace cytaLix
{
	public class ResultItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		private static int fontSize = 22;
		private static int height = 36;

		private static Color textColor = new Color32(77, 77, 77, 255);
		private static Color transparentColor = new Color32(0, 0, 0, 0);

		private RectTransform rt;
		private ScoreValue score;

		public ScoreValue ScoreValue
		{
			get { return score; }
			set
			{
				// Save the Score Value
				score = value;

				// Adding a RectTransform to a plain new GameObject replaces its Transform, so the
				// texts can be placed in UI coordinates.
				if (rt == null) rt = gameObject.AddComponent<RectTransform>();

				// Set to transparent color
				gameObject.AddComponent<Image>().color = transparentColor;

				AddText(0, score.m_sName);
				AddText(180, score.m_iClicks.ToString());
				// The cast binds before the division, so 125.7 seconds gives 125 / 60 = 2 and 125
				// % 60 = 5, shown as "02:05".
				AddText(280, string.Format("{0:00}:{1:00}", (int)score.m_fTime / 60, (int)score.m_fTime % 60));
				AddText(380, score.m_fTravel.ToString("0"));
				AddText(480, score.m_iPartCount.ToString());
			}
		}

		private void AddText(int posX, string text)
		{
			// Game Object für UI Text
			GameObject textGO = new GameObject("Text_" + posX);

			// UI Text Componente für Text GameObejct
			RectTransform trans = textGO.AddComponent<RectTransform>();
			trans.SetParent(rt);
			// A top-left anchor and pivot make anchoredPosition an offset from the row's top-left
			// corner, with 5 px padding on x.
			trans.anchorMin = trans.anchorMax = trans.pivot = new Vector2(0, 1);
			trans.anchoredPosition = new Vector2(posX + 5, 0);
			// The name column at x 0 is 150 wide and left-aligned; the number columns are 70 wide
			// and right-aligned.
			trans.sizeDelta = new Vector2(posX == 0 ? 150 : 70, height);

			Text c = textGO.AddComponent<Text>();
			c.text = text;
			c.color = textColor;
			c.fontSize = fontSize;
			c.font = Score.Instance.Font;
			c.alignment = posX == 0 ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Score.Instance.SetButtonVisibility(true);
			Score.Instance.RemoveButton.transform.SetParent(transform);
			// The button keeps its own anchors, so x 145 is measured in the hovered row.
			Score.Instance.RemoveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(145.0f, 0);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Score.Instance.RemoveButton.transform.SetParent(transform.root);
			Score.Instance.SetButtonVisibility(false);
		}
	}
}
