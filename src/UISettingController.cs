/*
 * Switches among four settings containers driven by a toggle group, starting on tab 0.
 */
using UnityEngine;

public class UISettingController : MonoBehaviour {

	private int _tabIndex = 0;

	public UIToggle[] uiToggles = new UIToggle[4];
	public GameObject[] container = new GameObject[4];

	// Use this for initialization
	void Start () {
		uiToggles[_tabIndex].value = true;
	}

	public void OnCloseClicked() {
		Destroy(gameObject);
	}

	public void OnTabChanged() {
		for(int i=0; i<4; i++) {
			if(UIToggle.current == uiToggles[i] && UIToggle.current.value) {
				DisplayTab(i);
				break;
			}
		}
	}

	void DisplayTab(int which) {
		NGUITools.SetActive(container[which], true);
		// The new container is shown first and the previous one hidden only when it differs, so
		// reselecting the same tab keeps it visible.
		if(_tabIndex != which) {
			NGUITools.SetActive(container[_tabIndex], false);
			_tabIndex = which;
		}
	}
}
