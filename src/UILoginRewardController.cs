/*
 * Shows the daily login reward grid, logging in first when there is no user info. It works out
 * today's slot from the server time and two saved day numbers, and lays out every reward with
 * earlier slots masked and today's checked. On submit it saves that gift and the day, then opens
 * the notice popup. AlertViewZ is lowered while this window exists and raised again in OnDestroy,
 * matching the login callback registration.
 */
using System.Collections.Generic;

using UnityEngine;

public class UILoginRewardController : MonoBehaviour
{
    public Transform parent;

    /// <summary>
    /// Whole days in currentServerTime, taken as milliseconds: 172,800,000 gives day 2.
    /// </summary>
    private int _day;

    private int _index;

    private Gift _gift;

    private void Start()
    {
        Config.hasPopupWindowLoginRewardShowed = true;
        Config.AlertViewZ--;
        LoginManager.Instance.AddDelegateLogin(OnLoginResult);
        // 如果没登录，先登录
        if (User.Instance.userInfo == null)
        {
            GameAttribute.ShowLoading();
            LoginManager.Instance.LoginUserServer();
        } else {
            ShowReward();
        }
    }

    void OnDestroy()
    {
        Config.AlertViewZ++;
        LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
    }

    /// <summary>
    /// A code of -1 clears userInfo, so the next open logs in again; any code other than -1 or 0
    /// only removes the loading view.
    /// </summary>
    private void OnLoginResult(int retCode)
    {
        GameAttribute.DismissLoading();
        if (retCode == -1)
        {
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error,
                StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        }
        else if (retCode == 0)
        {
            ShowReward();
        }
    }

    private void ShowReward()
    {
        var total = User.Instance.userInfo.currentServerTime;
        _day = (int)(total / (1000L * 60 * 60 * 24));
        _index = 0;
        var lastLoginDay = PlayerPrefs.GetInt("LoginLastDay", -1);
        // Runs once as a breakable block. The index stays 0 when there is no saved last day, when
        // the gap since it is more than one day, or when there is no saved first day. Otherwise it
        // is the number of days since the first day: first day 100, last day 102 and today 103
        // give index 3.
        while (true)
        {
            if (lastLoginDay == -1)
            {
                break;
            }
            if (_day - lastLoginDay > 1)
            {
                break;
            }
            var firstLoginDay = PlayerPrefs.GetInt("LoginFirstDay", -1);
            if (firstLoginDay == -1)
            {
                break;
            }
            _index += (_day - firstLoginDay);
            break;
        }

        var list = ItemManager.Instance.loginReward.list;
        if (list == null || list.Count == 0)
        {
            Debug.LogError("Reward list is empty");
            return;
        }
        // Wraps the index into the list; a negative value, from a first day later than today, is
        // brought back into range.
        _index = _index % list.Count;
        while (_index < 0)
        {
            _index += list.Count;
        }
        // Shrinks items on screens narrower than 3:2 and never enlarges them: 1920x1080 gives
        // 1.18, capped to 1.
        float scale = Screen.width * 1.0f / Screen.height / 1.5f;
        scale = Mathf.Min(1, scale);
        for (var i = 0; i < list.Count; i++)
        {
            var mode = Instantiate(Resources.Load("Prefabs/UI/LoginRewardItem") as GameObject) as GameObject;
            mode.transform.parent = parent;
            mode.transform.localScale = new Vector3(scale, scale, scale);
            if (i < 4)
            {
                // The first four items sit in a top row at x = -3, -1, 1 and 3 times 90; later
                // items go in a lower row at -180, 0 and 180, all scaled.
                mode.transform.localPosition = new Vector3((i % 4 * 2 - 3) * 90 * scale, 100, 0);
            }
            else
            {
                mode.transform.localPosition = new Vector3((i % 4 - 1) * 180 * scale, -110, 0);
            }
            var controller = mode.GetComponent<UILoginRewardItemController>();
            controller.SetData(list[i]);
            controller.SetMask(i < _index);
            controller.SetChecked(_index == i);
            if (_index == i)
            {
                _gift = list[i];
            }
        }
        // The backing texture spans 4.4 item widths, which is 792 at scale 1.
        parent.GetComponent<UITexture>().width = (int)(180 * scale * 4.4);
    }

    public void OnSubmitClicked()
    {
        // Saves the gift only when CheckLoginReward allows it; at index 0 it also stores today as
        // the first day, starting a new cycle. The window closes either way.
        if (_gift != null && User.Instance.CheckLoginReward())
        {
            var gifts = new List<Gift>();
            gifts.Add(_gift);
            ItemManager.SaveGift(gifts);
            PlayerPrefs.SetInt("LoginLastDay", _day);
            if (_index == 0)
            {
                PlayerPrefs.SetInt("LoginFirstDay", _day);
            }
            PlayerPrefs.Save();
        }
        // Immediate destruction runs OnDestroy now, so AlertViewZ is raised again before
        // ShowNotice reads it.
        DestroyImmediate(gameObject);
        // 关於彈框
        ShowNotice();
    }

    private void ShowNotice()
    {
        //超过3层不显示公告
        if (Config.AlertViewZ < -4)
        {
            return;
        }
        var instance = Instantiate(Resources.Load("Prefabs/UI/NoticeUI") as GameObject) as GameObject;
        instance.transform.localPosition = new Vector3(0, 0, Config.AlertViewZ);
    }


}
