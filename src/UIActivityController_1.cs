/*
 * Redeems an activity code typed into labelCode. The submit button shows a loading indicator and
 * either posts the code at once or, with no user info yet, logs in first and posts once the
 * challenge callback reports success. Submit writes a type tag and the serialized request to the
 * user's game server, then turns the reply's retcode into a gift popup, a fresh login or an alert.
 * Both login callbacks are registered in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Protocols.Util;
using Protocols;

public class UIActivityController_1 : MonoBehaviour
{
    public UILabel labelCode;

    void Start()
    {
        LoginManager.Instance.AddDelegateLogin(new LoginManager.DelegateLogin(OnLoginResult));
        LoginManager.Instance.AddDelegateChallenge(new LoginManager.DelegateChallenge(OnChallengeResult));
    }

    void OnDestroy()
    {
        LoginManager.Instance.RemoveDelegateLogin(new LoginManager.DelegateLogin(OnLoginResult));
        LoginManager.Instance.RemoveDelegateChallenge(new LoginManager.DelegateChallenge(OnChallengeResult));
    }

    public void OnSubmitClicked()
    {
        GameAttribute.ShowLoading();

        if (null == User.Instance.userInfo)
        {
            LoginManager.Instance.LoginUserServer();
        }
        else
        {
            string _code = labelCode.text;

            StartCoroutine(Submit(_code));
        }
    }

    /// <summary>
    /// Only failure is handled here; a successful login continues through OnChallengeResult, which
    /// submits the code.
    /// </summary>
    private void OnLoginResult(int retCode)
    {
        if (retCode == -1)
        {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        }
    }

    /// <summary>
    /// retCode 0 submits the current label text, completing a submit that began without user info;
    /// -1 clears the user so the next submit logs in again.
    /// </summary>
    private void OnChallengeResult(int retCode)
    {
        if(retCode == -1)
        {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        }
        else if(retCode == 0)
        {
            string _code = labelCode.text;
            
            StartCoroutine(Submit(_code));
        }
    }

    private IEnumerator Submit(string code)
    {
        BinaryOutputStream output = new BinaryOutputStream();

        /** 验证激活码 */
        ActivityCodeVerify codeVerify = new ActivityCodeVerify();
        codeVerify.userId = User.Instance.userInfo.userId;
        codeVerify.activityCode = code;

        // The request is the type tag followed by the serialized fields, matching how the reply is
        // read back: one int tag, then the body.
        output.WriteInt(codeVerify.type);
        codeVerify.Serialize(output);

        // Passing a byte body makes WWW send a POST; the coroutine resumes once the response or an
        // error arrives.
        WWW data = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        yield return data;

        GameAttribute.DismissLoading();

        if (string.IsNullOrEmpty(data.error))
        {
            BinaryInputStream input = new BinaryInputStream(data.bytes);
            int type = input.ReadInt();

            // Only a reply tagged 2003 is parsed; any other tag just closes the stream, with no
            // alert.
            if (type == 2003)
            {
                ActivityCodeVerifyRe codeVerifyRe = new ActivityCodeVerifyRe();
                codeVerifyRe.Deserialize(input);

                if (0 == codeVerifyRe.retcode)
                {
                    GameAttribute.ShowAlertGift(codeVerifyRe.listGift);
                    ItemManager.SaveGift(codeVerifyRe.listGift);
                }
                else if (7 == codeVerifyRe.retcode || 8 == codeVerifyRe.retcode)
                {
                    // Retcode 7 or 8 drops the user info and logs in again; the code is then
                    // resent by OnChallengeResult when it reports 0.
                    User.Instance.userInfo = null;
                    LoginManager.Instance.LoginUserServer();
                }
                else
                {
                    StringMapper mapper = StringManager.Instance.stringMapper;
                    string content = mapper.net_error;
                    // Retcodes 12 to 15 pick specific messages; any other value keeps the generic
                    // network error text.
                    if (12 == codeVerifyRe.retcode)
                    {
                        content = mapper.invalid_code;
                    }
                    else if (13 == codeVerifyRe.retcode)
                    {
                        content = mapper.code_has_used;
                    }
                    else if (14 == codeVerifyRe.retcode)
                    {
                        content = mapper.code_time_out;
                    }
                    else if (15 == codeVerifyRe.retcode)
                    {
                        content = mapper.db_error;
                    }

                    GameAttribute.ShowAlert(content, StringManager.Instance.stringMapper.confirm);
                }
            }

            input.Close();
        }
        else
        {
            Debug.Log("Error : " + data.error);
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
        }
    }
}
