/*
 * Toggleable component that caches its Image and keeps a power text reference. Its appear, cycle
 * and disappear hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SldPower : ToggleBehaviour
{
	private Image mImage;
	[SerializeField] private Text txtPower;
	private Image Image { get { if (mImage == null && GetComponent<Image>()) mImage = GetComponent<Image>(); return mImage; } }
	#region Override functions
	protected override void OnAppear()
	{

	}

	protected override void OnCyclic()
	{

	}

	protected override void OnDisappear()
	{

	}
	#endregion
}
