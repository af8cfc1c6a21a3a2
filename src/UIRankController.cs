/*
 * Shows a two-tab leaderboard and runs the network steps needed before it can be filled. Tab index
 * 0 is the single-player board and tab 1 is the two-player board. A tab change walks a chain: log
 * in through LoginManager if there is no userInfo, fetch the role if there is no userName,
 * otherwise report the high score with ReportScore. A successful report starts GetRank, which
 * caches the reply in _rankData and calls DisplayTab. The login and role callbacks registered in
 * Start re-enter that chain, the name input panel restarts ReportScore with a typed name, _which
 * carries the selected tab across these asynchronous steps, and failures show an alert whose
 * buttons can close the whole view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRankController : MonoBehaviour {
	public UILabel labelTitle;
	public UIGrid grid;
	public UIScrollView scrollView;

	public GameObject panelInput;
	public UILabel labelInput;

	public UIToggle[] uiToggles = new UIToggle[2];

	public UIRankCellController cellController;

	/// <summary>
	/// Set when the grid is rebuilt so the scroll view is reset once more in the next LateUpdate,
	/// in addition to the immediate reset inside DisplayTab.
	/// </summary>
	private bool _isNeedResetPosition = false;
	/// <summary>
	/// Clip width of the scroll view's panel, read in Init and used as both the grid cell width and
	/// every cell sprite width.
	/// </summary>
	private float _width;
	/// <summary>
	/// Selected tab index (0 or 1); the mode sent to the server is this plus one.
	/// </summary>
	private int _which;
	/// <summary>
	/// Per-tab cache of the last successful GetRank reply; a null slot makes OnTabChanged go
	/// through the network chain, a filled one is shown directly.
	/// </summary>
	private Protocols.GetRankRe[] _rankData;
	/// <summary>
	/// Name sent in the next ReportScore: either the stored user name or the text typed into the
	/// input panel.
	/// </summary>
	private string _userName;

	// Use this for initialization
	void Start () {
		_rankData = new Protocols.GetRankRe[2];
		// Both delegates are removed again in OnDestroy so LoginManager stops calling into this
		// object once it is gone.
		LoginManager.Instance.AddDelegateLogin(OnLoginResult);
		LoginManager.Instance.AddDelegateSaveRole(OnGetRoleResult);
		StartCoroutine(Init());
	}

	void OnDestroy() {
		LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
		LoginManager.Instance.RemoveDelegateSaveRole(OnGetRoleResult);
	}

	void LateUpdate() {
		if(_isNeedResetPosition) {
			scrollView.ResetPosition();
			_isNeedResetPosition = false;
		}
	}

	IEnumerator Init() {
		// Reading the clip region is deferred past Start by one fixed update.
		yield return new WaitForFixedUpdate();
		Vector4 v4 = scrollView.GetComponent<UIPanel>().baseClipRegion;
		_width = v4.z;
		grid.cellWidth = _width;
		// Places the grid at the clip centre x and at its top edge (centre y plus half the height
		// w), so rows start at the top of the visible area.
		grid.gameObject.transform.localPosition = new Vector3(v4.x, v4.y + v4.w/2, 0);
		cellController.gameObject.GetComponent<UISprite>().width = (int)_width;
		// The self-rank cell stays hidden until DisplayTab has a selfRank to show.
		NGUITools.SetActive(cellController.gameObject, false);
	}

	public void OnCloseClicked() {
		// Stops any pending report or rank coroutine before the object is destroyed, so a late
		// reply cannot call DisplayTab on removed widgets.
		StopAllCoroutines();
		DestroyImmediate(gameObject);
	}

	public void OnTabChanged() {
		for(int i=0; i<2; i++) {
			// Only the toggle that fired and is now on is handled; the one switched off in the
			// same group is ignored.
			if(UIToggle.current == uiToggles[i] && uiToggles[i].value) {
				_which = i;
				// Loading is shown before every branch and is dismissed later by DisplayTab,
				// GetRank or the error alerts.
				GameAttribute.ShowLoading();
				if(User.Instance.userInfo == null) {
					LoginManager.Instance.LoginUserServer();
				} else if(string.IsNullOrEmpty(User.Instance.userName)){
					LoginManager.Instance.GetRole();
				} else if(_rankData[i] == null){
					_userName = User.Instance.userName;
					StartCoroutine(ReportScore(_which));
				} else {
					DisplayTab();
				}
				break;
			}
		}
	}

	void DisplayTab() {
		GameAttribute.DismissLoading();
		int count = grid.transform.childCount;
		// Children are destroyed from the last index down so removing one does not shift the
		// indices still to be visited.
		for(int i=count-1; i>=0; i--) {
			DestroyImmediate(grid.transform.GetChild(i).gameObject);
		}
		_isNeedResetPosition = true;
		List<Protocols.Rank> list = null;
		Protocols.Rank selfRank = null;
		if(_which == 0) {
			labelTitle.text = StringManager.Instance.stringMapper.rank_single;
		} else {
			labelTitle.text = StringManager.Instance.stringMapper.rank_doubel;
		}

		// Relies on _rankData[_which] having been filled by GetRank; OnTabChanged only comes here
		// directly for a non-null slot.
		list = _rankData[_which].topRankList;
		selfRank = _rankData[_which].selfRank;

		if(list != null) {
			count = list.Count;
			if(count > 0) {
				for(int i=0; i<count; i++) {
					GameObject go = Instantiate(Resources.Load("Prefabs/UI/RankCell") as GameObject) as GameObject;
					go.transform.parent = grid.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					go.GetComponent<UISprite>().width = (int)_width;
					go.GetComponent<UIRankCellController>().Display(i, list[i]);
					// A row is highlighted only when both rank and a non-empty user name match
					// selfRank; e.g. self rank 3 named A lights the rank-3 row named A, not a
					// rank-3 row with another name.
					go.GetComponent<UIRankCellController>().EnableSelf((selfRank != null) && (selfRank.rank == list[i].rank) && (!string.IsNullOrEmpty(selfRank.userName)) && selfRank.userName.Equals(list[i].userName));
				}
				grid.Reposition();
				scrollView.ResetPosition();
			}
		}

		if(selfRank != null) {
			NGUITools.SetActive(cellController.gameObject, true);
			cellController.Display(-1, selfRank);
			cellController.EnableSelf(true);
		} else {
			NGUITools.SetActive(cellController.gameObject, false);
		}
	}

	/// <summary>
	/// -1 is a login failure: alert and clear userInfo so the next tab change tries login again; 0
	/// moves on to GetRole, other codes do nothing here.
	/// </summary>
	void OnLoginResult(int retCode) {
		if(retCode == -1) {
			GameAttribute.DismissLoading();
			GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error,
			                        StringManager.Instance.stringMapper.confirm,
			                        new EventDelegate(OnCloseClicked),
			                        new EventDelegate(OnCloseClicked));
			User.Instance.userInfo = null;
		} else if(retCode == 0) {
			LoginManager.Instance.GetRole();
		}
	}

	/// <summary>
	/// Role reply: 20 means no name yet, so the input panel is shown; 0 means a name exists and the
	/// score report starts for the current tab.
	/// </summary>
	void OnGetRoleResult(int retCode) {
		if(retCode == -1) {
			GameAttribute.DismissLoading();
			GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error,
			                        StringManager.Instance.stringMapper.confirm,
			                        new EventDelegate(OnCloseClicked),
			                        new EventDelegate(OnCloseClicked));
		} else if(retCode == 20) {
			GameAttribute.DismissLoading();
			NGUITools.SetActive(panelInput, true);
		} else if(retCode == 0) {
			_userName = User.Instance.userName;
			StartCoroutine(ReportScore(_which));
		}
	}

	/// <summary>
	/// Sends a SaveRole request (type int, then the serialized body) to the user's game server and
	/// expects reply type 2001. Retcode 0 stores the returned name and chains GetRank, 21 and 22
	/// offer the name input again, and anything else is treated as a network error.
	/// </summary>
	IEnumerator ReportScore(int which) {
		GameAttribute.ShowLoading();
		// Tab 0 becomes mode 1 with the single high score, tab 1 becomes mode 2 with the
		// two-player high score.
		byte mode = (byte)(which+1);
		Protocols.Util.BinaryOutputStream output = new Protocols.Util.BinaryOutputStream ();
		Protocols.SaveRole saveRole = new Protocols.SaveRole ();
		saveRole.mode = mode;
		saveRole.os = 2;
		saveRole.userId = User.Instance.userInfo.userId;
		saveRole.userName = _userName;
		saveRole.score = (mode == 1) ? GameAttribute.instance.GetHighScore (GameAttribute.Mode.Single) : GameAttribute.instance.GetHighScore (GameAttribute.Mode.TwoPlayers);
		output.WriteInt (saveRole.type);
		saveRole.Serialize (output);
		WWW data = new WWW (User.Instance.userInfo.gameserver, output.ToBytes());
		yield return data;
		// Stays -1 when the request errors or the reply type is wrong, which ends in the generic
		// network-error alert.
		int retCode = -1;
		// A one-pass loop so each failure can break out to the shared retCode handling below.
		while(true) {
			if (!string.IsNullOrEmpty (data.error)) {
				Debug.Log ("ReportScore error:" + data.error);
				break;
			}
			Protocols.Util.BinaryInputStream input = new Protocols.Util.BinaryInputStream (data.bytes);
			int type = input.ReadInt ();
			if(type != 2001) {
				Debug.Log("ReportScore type error : " + type);
				input.Close();
				break;
			}
			Protocols.SaveRoleRe saveRoleRe = new Protocols.SaveRoleRe();
			saveRoleRe.Deserialize(input);
			retCode = saveRoleRe.retcode;
			if(saveRoleRe.retcode != 0) {
				input.Close();
				break;
			}

			User.Instance.userName = saveRoleRe.userName;
			StartCoroutine(GetRank(which));
			input.Close();
			break;
		}
		if(retCode != 0) {
			GameAttribute.DismissLoading();
			Debug.Log ("ReportScore retcode = " + retCode);

			StringMapper mapper = StringManager.Instance.stringMapper;
			if(retCode == 21) {
				GameAttribute.ShowAlert(mapper.error_same_name,
				                        StringManager.Instance.stringMapper.confirm,
				                        new EventDelegate(ShowInput),
				                        new EventDelegate(OnCloseClicked));
			}  else if(retCode == 22) {
				GameAttribute.ShowAlert(mapper.error_illegal_name,
				                        StringManager.Instance.stringMapper.confirm,
				                        new EventDelegate(ShowInput),
				                        new EventDelegate(OnCloseClicked));
			} else {
				GameAttribute.ShowAlert(mapper.net_error,
				                        StringManager.Instance.stringMapper.confirm,
				                        new EventDelegate(OnCloseClicked),
				                        new EventDelegate(OnCloseClicked));
			}
		}
	}

	/// <summary>
	/// Requests the ranking for mode which+1 and expects reply type 2004; on retcode 0 the reply is
	/// cached for that tab and shown.
	/// </summary>
	IEnumerator GetRank(int which) {
		byte mode = (byte)(which+1);
		Protocols.Util.BinaryOutputStream output = new Protocols.Util.BinaryOutputStream ();
		Protocols.GetRank getRank = new Protocols.GetRank ();
		getRank.mode = mode;
		getRank.userId = User.Instance.userInfo.userId;
		output.WriteInt (getRank.type);
		getRank.Serialize (output);
		WWW data = new WWW (User.Instance.userInfo.gameserver, output.ToBytes());
		yield return data;
		// Loading is dismissed as soon as the reply arrives, before success or failure is known.
		GameAttribute.DismissLoading();
		int retCode = -1;
		while(true) {
			if (!string.IsNullOrEmpty (data.error)) {
				Debug.Log ("GetRank error:" + data.error);
				break;
			}
			Protocols.Util.BinaryInputStream input = new Protocols.Util.BinaryInputStream (data.bytes);
			int type = input.ReadInt ();
			if(type != 2004) {
				Debug.Log("GetRank type error " + type);
				input.Close();
				break;
			}
			Protocols.GetRankRe rankRe = new Protocols.GetRankRe();
			rankRe.Deserialize(input);
			retCode = rankRe.retcode;
			if(rankRe.retcode != 0) {
				input.Close();
				break;
			}
			_rankData[which] = rankRe;
			DisplayTab();
			input.Close();
			break;
		}
		if(retCode != 0) {
			Debug.Log("GetRank retcode = " + retCode);
			GameAttribute.DismissLoading();
			StringMapper mapper = StringManager.Instance.stringMapper;
			string content = mapper.net_error;
			GameAttribute.ShowAlert(content, 
			                        StringManager.Instance.stringMapper.confirm, 
			                        new EventDelegate(OnCloseClicked), 
			                        new EventDelegate(OnCloseClicked));
		}
	}

	public void ShowInput() {
		NGUITools.SetActive(panelInput, true);
	}

	public void OnInputCloseClicked() {
		NGUITools.SetActive(panelInput, false);
		OnCloseClicked();
	}

	/// <summary>
	/// Empty text brings the input back through the alert's first button; otherwise the typed name
	/// is reported for the current tab.
	/// </summary>
	public void OnInputConfirmClicked() {
		NGUITools.SetActive(panelInput, false);
		_userName = labelInput.text;
		if(!string.IsNullOrEmpty(_userName)) {
			StartCoroutine(ReportScore(_which));
		} else {
			GameAttribute.ShowAlert(StringManager.Instance.stringMapper.error_empty_name, 
			                        StringManager.Instance.stringMapper.ok,
			                        new EventDelegate(ShowInput),
			                        new EventDelegate(OnCloseClicked));
		}
	}
}
