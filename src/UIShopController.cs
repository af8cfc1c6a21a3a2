using UnityEngine;

/// <summary>
/// The shop; its cells come with the shop screen.
/// </summary>
public class UIShopController : MonoBehaviour
{
	public int defaultTab;

	public void SetDefaultTab(int which)
	{
		defaultTab = which;
	}
}
