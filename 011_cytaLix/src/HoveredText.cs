using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Responsible that a button changes its text color when cursor is hovering over it.
/// </summary>
public class HoveredText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	// Color of text when cursor hovers over button.
	[SerializeField]
	private Color hoverColor = Color.white;

	private Color color;
	private Text text;

	// Get text color at start.
	private void Awake()
	{
		text = GetComponentInChildren<Text>();
		color = text.color;
	}

	// Change to hover color when cursor is entering button.
	public void OnPointerEnter(PointerEventData eventData)
	{
		// The original color is captured in Awake, so it is never replaced by the hover color.
		text.color = hoverColor;
	}

	// Back to normal text color when cursor is exiting button.
	public void OnPointerExit(PointerEventData eventData)
	{
		text.color = color;
	}

	// Back to normal text color when cursor disappears from button.
	void OnDisable()
	{
		text.color = color;
	}
}
