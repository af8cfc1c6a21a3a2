/*
 * Runs a four-tab activity panel: toggles pick which container is shown, and one native web view
 * loads the announcement page on tab 0 and is hidden on every other tab. The web view is created
 * lazily on the first tab display and fitted to the screen rectangle between the leftTop and
 * rightBottom markers. A static instance lets other panels close this one. Application focus and
 * pause events re-show or hide the web view so it follows the app's state.
 */
using UnityEngine;
using Protocols.Util;
using Protocols;

public class UIActivityController : MonoBehaviour
{
    private const int Count_Tab = 4;

    public static UIActivityController instance = null;

    public UIToggle[] uiToggles = new UIToggle[Count_Tab];
    public GameObject[] container = new GameObject[Count_Tab];

    public UILabel labelTitle;

    public Transform leftTop;
    public Transform rightBottom;

    /// <summary>
    /// Tab shown at start; SetDefaultTab changes it only if called before Start, since Start turns
    /// on the toggle at this index.
    /// </summary>
    private int _tabIndex = 0;

    private UniWebView _webView = null;

    void Start()
    {
        instance = this;

        GameAttribute.instance.tagBack = 0;
        uiToggles[_tabIndex].value = true;

        // With activity codes hidden, toggle 1 is disabled and toggles 3 and 2 each move up one
        // slot; 3 must copy 2's position before 2 is moved, or both would end in the same place.
        if (!Config.isNeedShowActivityCode)
        {
            NGUITools.SetActive(uiToggles[1].gameObject, false);
            uiToggles[3].transform.localPosition = uiToggles[2].transform.localPosition;
            uiToggles[2].transform.localPosition = uiToggles[1].transform.localPosition;
        }

        // Toggle 3 is switched on when any free gift, gift list or single gift is live.
        if (ItemManager.Instance.IsFreeGiftAlive() || ItemManager.Instance.IsGiftListAlive() || ItemManager.Instance.IsGiftAlive())
        {
            NGUITools.SetActive(uiToggles[3].gameObject, true);
        }
    }

    void OnDestroy()
    {
        instance = null;
        GameAttribute.instance.tagBack = 1;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Re-shown only on tab 0, because DisplayTab hides the view for every other tab.
        if (focusStatus && null != _webView && 0 == _tabIndex)
        {
            _webView.Show();
        }
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && null != _webView)
        {
            _webView.Hide();
        }
    }

    public void SetDefaultTab(int which)
    {
        _tabIndex = which;
    }

    public void OnCloseClicked()
    {
        GameObject.Destroy(gameObject);
    }

    public void OnTabChanged()
    {
        for (int i = 0; i < Count_Tab; ++i)
        {
            // UIToggle.current is the toggle that fired; the title copies its label with line
            // breaks removed.
            if (UIToggle.current == uiToggles[i] && UIToggle.current.value)
            {
                DisplayTab(i);
                labelTitle.text = UIToggle.current.GetComponentInChildren<UILabel>().text.Replace("\n", string.Empty);
                break;
            }
        }
    }

    private void DisplayTab(int which)
    {
        NGUITools.SetActive(container[which], true);

        // The new container is activated first, so displaying the tab that is already current
        // leaves it active rather than switching it off.
        if (_tabIndex != which)
        {
            NGUITools.SetActive(container[_tabIndex], false);
            _tabIndex = which;
        }

        InitWebView();
        if (which == 0)
        {
            // Announcement
            _webView.Load("http://203.0.113.10:6200/operate/announcement.html?platform=" + PlatformManager.platform);
            _webView.Show();
        }
        else
        {
            _webView.Hide();
        }
    }

    private void InitWebView()
    {
        if (null == _webView)
        {
            Vector3 lt = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(leftTop.position);
            Vector3 rb = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>().WorldToScreenPoint(rightBottom.position);

            // Screen space has its origin at the bottom left, so top and right are measured from
            // the far edges; e.g. on 1280x720 with leftTop at (100, 620) and rightBottom at (1180,
            // 100), every inset is 100.
            int left = (int)lt.x;
            int top = (int)(Screen.height - lt.y);
            int right = (int)(Screen.width - rb.x);
            int bottom = (int)rb.y;

            string fullUrl = "http://203.0.113.10:6200/operate/announcement.html?platform=" + PlatformManager.platform;

            _webView = gameObject.AddComponent<UniWebView>();
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.autoShowWhenLoadComplete = false;
            _webView.backButtonEnable = false;
            _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
            _webView.url = fullUrl;
            _webView.Load();
        }
    }
}
