using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class UISettingAboutController : MonoBehaviour {

	public UILabel label;
	public UILabel label_no_weibo;

	// Use this for initialization
	void Start () {
		bool hasWeibo = true;
		label.gameObject.SetActive(hasWeibo);
		label_no_weibo.gameObject.SetActive(!hasWeibo);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
