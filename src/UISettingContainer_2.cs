/*
 * Shows the live character count of a text input and logs its text when send is clicked.
 */
using UnityEngine;

public class UISettingContainer_2 : MonoBehaviour {

	public UIInput input;
	public UILabel labelCount;

	// Use this for initialization
	void Start () {
		Debug.Log ("count = " + input.value.Length);
		labelCount.text = "" + input.value.Length;
	}
	
	public void OnInputChanged() {
		labelCount.text = "" + input.value.Length;
	}

	public void OnSendClicked() {
		string text = input.value;
		Debug.Log ("text = " + text);
	}
}
