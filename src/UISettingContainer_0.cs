/*
 * Backs the sound and music toggles of a settings tab, saving each choice in PlayerPrefs under
 * setting_sound and setting_music and pushing it to AudioManager. The toggle values are inverted:
 * a checked toggle means the sound or music is off.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class UISettingContainer_0 : MonoBehaviour {

	public UIToggle[] toggles = new UIToggle[2];
	public UIButton[] buttons = new UIButton[3];
	public UILabel button2Title;

	private bool _isInitialed = false;

	// Use this for initialization
	void Start () {
		toggles [0].value = !CheckSound ();
		toggles [1].value = !CheckMusic ();
	}
	
	void LateUpdate () {
		if(!_isInitialed) {
		}
	}

	/// <summary>
	/// Reads the flag (default 1, enabled) and writes it back, so a missing key is stored as 1 on
	/// the first call.
	/// </summary>
	public static bool CheckSound() {
		bool ret = (PlayerPrefs.GetInt("setting_sound", 1) == 1) ? true : false;
		PlayerPrefs.SetInt("setting_sound", ret ? 1 : 0);
		return ret;
	}
	public static bool CheckMusic() {
		bool ret = (PlayerPrefs.GetInt("setting_music", 1) == 1) ? true : false;
		PlayerPrefs.SetInt("setting_music", ret ? 1 : 0);
		return ret;
	}

	public void OnToggleChanged() {
		// Inverted to match Start, where a checked toggle shows the off state.
		bool value = !UIToggle.current.value;
		int num = value ? 1 : 0;
		if (UIToggle.current.name == "Toggle_0") {
			PlayerPrefs.SetInt ("setting_sound", num);
			AudioManager.instance.isSoundEnable = value;
		} else if (UIToggle.current.name == "Toggle_1") {
			PlayerPrefs.SetInt ("setting_music", num);
			AudioManager.instance.isMusicEnable = value;
			AudioManager.instance.ToggleMusic (value);
		}
	}

	public void OnButtonClicked() {
		if (UIButton.current.name == "Control_1") {
		}
	}
}
