/*
 * Shows the login reward row and lets the player claim today's item. ShowReward rebuilds one item
 * per entry of the login reward list, masks the items before the current streak index, and enables
 * the claim button only while a claim is available. It needs user info, so Start first logs in
 * when none is loaded and draws after the login callback reports 0. The streak is kept across
 * sessions in the PlayerPrefs keys LoginLastDay and LoginFirstDay, written by OnSubmitClicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActivityController_2 : MonoBehaviour
{
    public Transform parent;
    public GameObject buttonSubmit;

    /// <summary>
    /// _day and _index are set by ShowReward and reused by OnSubmitClicked when it records a claim.
    /// </summary>
    private int _day;
    private int _index;
    private Gift _gift = null;

    void Start()
    {
        Config.hasPopupWindowLoginRewardShowed = true;
        LoginManager.Instance.AddDelegateLogin(new LoginManager.DelegateLogin(OnLoginResult));

        if (null == User.Instance.userInfo)
        {
            GameAttribute.ShowLoading();
            LoginManager.Instance.LoginUserServer();
        }
        else
        {
            ShowReward();
        }
    }

    void OnDestroy()
    {
        LoginManager.Instance.RemoveDelegateLogin(new LoginManager.DelegateLogin(OnLoginResult));
    }

    private void OnLoginResult(int retCode)
    {
        GameAttribute.DismissLoading();

        if (retCode == -1)
        {
            // Both alert buttons close the whole activity panel through its static instance.
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm, new EventDelegate(UIActivityController.instance.OnCloseClicked), new EventDelegate(UIActivityController.instance.OnCloseClicked));
            User.Instance.userInfo = null;
        }
        else if (retCode == 0)
        {
            ShowReward();
        }
    }

    private void ShowReward()
    {
        int n = parent.childCount;

        // Children are destroyed from the last index down because DestroyImmediate removes each at
        // once, which would shift later indices under a forward loop.
        for (int i = n - 1; i >= 0; --i)
        {
            DestroyImmediate(parent.GetChild(i).gameObject);
        }

        if (User.Instance.CheckLoginReward())
        {
            buttonSubmit.GetComponent<UIButton>().defaultColor = Color.white;
            buttonSubmit.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            buttonSubmit.GetComponent<UIButton>().defaultColor = buttonSubmit.GetComponent<UIButton>().disabledColor;
            buttonSubmit.GetComponent<UIButton>().isEnabled = false;
        }

        long _time = User.Instance.userInfo.currentServerTime;
        // Integer division by the milliseconds in a day turns server time into a whole day number.
        _day = (int)(_time / 86400000L);
        _index = 0;

        /** 获取可领取登陆奖励的道具索引 */
        while (true)
        {
            int LoginLastDay = PlayerPrefs.GetInt("LoginLastDay", -1);

            if (-1 != LoginLastDay)
            {
                // The streak continues only if the last claim was today or yesterday; otherwise
                // _index stays 0. E.g. first day 100, last claim 102, today 103 gives _index 3,
                // while today 105 resets it to 0.
                if (_day - LoginLastDay <= 1)
                {
                    int LoginFirstDay = PlayerPrefs.GetInt("LoginFirstDay", -1);
                    if (-1 != LoginFirstDay)
                    {
                        _index += (_day - LoginFirstDay);
                    }
                }
            }

            break;
        }
        
        List<Gift> _list = ItemManager.Instance.loginReward.list;
        if (null == _list || _list.Count == 0)
        {
            Debug.LogError("Reward list is empty");
            return;
        }

        // Wraps the streak over the list, e.g. 9 with 7 rewards gives 2; the C# remainder keeps
        // the dividend's sign, so a negative value is lifted back into range.
        _index = _index % _list.Count;
        while (_index < 0) _index += _list.Count;
        
        // Items shrink on screens narrower than 3:2; e.g. 1024x768 gives 1.333 / 1.5 ≈ 0.89, while
        // wider screens clamp to 1.
        float scale = Screen.width * 1.0f / Screen.height / 1.5f;
        scale = Mathf.Min(1.0f, scale);

        for (int i = 0, length = _list.Count; i < length; ++i)
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/UI/LoginRewardItem") as GameObject) as GameObject;
            item.transform.parent = parent;
            item.transform.localScale = new Vector3(scale, scale, scale);

            if (i < 4)
            {
                // The first four items sit at x = -270, -90, 90, 270 (times scale) with y = 100;
                // the next three go at -180, 0, 180 on the row below.
                item.transform.localPosition = new Vector3((i % 4 * 2 - 3 ) * 90 * scale, 100, 0);
            }
            else
            {
                item.transform.localPosition = new Vector3((i % 4 - 1) * 180 * scale, -110, 0);
            }

            UILoginRewardItemController controller = item.GetComponent<UILoginRewardItemController>();
            controller.SetData(_list[i]);
            controller.SetMask(i < _index);
            if (_index == i)
            {
                // Today's item is checked and becomes the claim target only while a claim is
                // available; otherwise it is masked as already taken.
                if (User.Instance.CheckLoginReward())
                {
                    controller.SetChecked(true);
                    _gift = _list[i];
                }
                else
                {
                    controller.SetChecked(false);
                    controller.SetMask(true);
                }
            }
        }

        parent.GetComponent<UITexture>().width = (int)(180 * scale * 4.4);
    }

    public void OnSubmitClicked()
    {
        if (null != _gift)
        {
            if (User.Instance.CheckLoginReward())
            {
                List<Gift> _list = new List<Gift>();
                _list.Add(_gift);
                ItemManager.SaveGift(_list);

                PlayerPrefs.SetInt("LoginLastDay", _day);
                // A streak index of 0 means a new streak, so the first day is reset to today.
                if (_index == 0)
                {
                    PlayerPrefs.SetInt("LoginFirstDay", _day);
                }
                PlayerPrefs.Save();
            }
        }
        ShowReward();
    }
}
