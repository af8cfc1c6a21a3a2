/*
 * Captures the on-screen region between the leftTop and rightBottom markers into a texture and
 * hands it to WeiXinManager as a timeline share. The capture is kept in _texture so repeat shares
 * reuse it until OnCloseClicked destroys it, and _isSharing blocks a second request while a share
 * is starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShareController : MonoBehaviour {

	public GameObject panelShare;

	Texture2D _texture;

	public UITexture texture;
	public UISprite button;
	public GameObject leftTop;
	public GameObject rightBottom;
	public UILabel labelPoints;

	private bool _isSharing;

	// Use this for initialization
	void Start () {
		StartCoroutine(AdjustTexture());
	}

	IEnumerator AdjustTexture() {
		yield return new WaitForEndOfFrame();
		// Makes the preview square, using the button's width for both sides.
		texture.height = button.width;
		texture.width = button.width;
	}

	public void OnCloseClicked() {
		Destroy (_texture);
		_texture = null;
		_isSharing = false;
		NGUITools.SetActive (panelShare, false);
	}

	public void Share2Circle() {
		if (_isSharing) {
			return;
		}
		_isSharing = true;
		if (_texture == null) {
			StartCoroutine (PostWXScreenshot ());
		} else {
			CommitShare();
		}
	}

	void CommitShare () {
		WeiXinManager.Instance.ChangeScene(WeiXinManager.WXScene.WXSceneTimeline);
		WeiXinManager.Instance.SendImage(_texture, UIGameEndController.instance.onRespResult);
		_isSharing = false;
	}

	IEnumerator PostWXScreenshot() {
		// ReadPixels reads the rendered frame, so the capture waits for the end of the frame.
		yield return new WaitForEndOfFrame();
		
		Vector3 pos1 = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(leftTop.transform.position);

		Vector3 pos2 = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(rightBottom.transform.position);
		
		int width = (int)(pos2.x - pos1.x);
		// Screen y grows upward, so the top-left marker has the larger y; height is pos1.y minus
		// pos2.y and the read rectangle starts at the bottom-right y.
		int height = (int)(pos1.y - pos2.y);
		_texture = new Texture2D(width, height,TextureFormat.RGB24, false);
		_texture.ReadPixels(new Rect(pos1.x , pos2.y , width, height), 0, 0);
		_texture.Apply();
		yield return 0;
		CommitShare();
	}
}
