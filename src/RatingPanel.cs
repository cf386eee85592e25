/*
 * Shows the player's stored star rating and lets them rate. Display colours the stars up to the
 * stored index yellow and locks them, and leaves later stars gray and clickable. PushIndex records
 * a new rating, opens the store link for high ratings and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingPanel : MonoBehaviour
{
	[SerializeField] private Text txtTitle;
	[SerializeField] private Transform gridStar;

	#region Built-in functions
	private void OnEnable()
	{
		OnInit();
	}
	private void OnInit()
	{
		Display();
	}
	#endregion


	#region Custom functions
	private void Display()
	{
		if (Singleton<GameManager>.Instance.IsNull()) return;
		int index = Singleton<GameManager>.Instance.GetRated();
		string message = "Thanks your feedback";
		// Only a stored index above -1 switches the title to the upper-case thanks message;
		// otherwise the title keeps its current text.
		if (index > -1)
			if (txtTitle != null) txtTitle.text = message.ToUpper();
		if (gridStar.IsNull()) return;
		for (int child = 0; child < gridStar.childCount; child++)
		{
			if (gridStar.GetChild(child).GetComponent<Button>())
			{
				Button btnStar = gridStar.GetChild(child).GetComponent<Button>();
				btnStar.interactable = false;
				// With index 2, children 0 to 2 turn yellow and stay non-interactable, while 3
				// onward turn gray and clickable. With -1, every star is gray.
				if (child > index)
				{
					btnStar.interactable = true;
					btnStar.image.color = Color.gray;
				}
				else
					btnStar.image.color = Color.yellow;
			}
		}
	}

	public void PushIndex(int index)
	{
		GameManager inst = Singleton<GameManager>.Instance;
		if (Singleton<GameManager>.Instance.IsNull()) return;
		// The index is compared with minStoreRate - 1, so with minStoreRate 4 an index of 3 or
		// above opens the store link.
		if (index >= GameConfig.minStoreRate - 1)
			Application.OpenURL(GameConfig.storeLink);
		inst.OnRating(index);
		Display();
	}
	#endregion
}
