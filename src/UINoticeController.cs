/*
 * Shows an announcement page in a UniWebView fitted between two anchor transforms. It hides the
 * page on app pause and shows or creates it again when focus returns. tagBack is 0 while this view
 * exists and 1 after it is destroyed; Escape or the close button destroys it.
 */
using System.Collections;

using UnityEngine;

public class UINoticeController : MonoBehaviour
{
    public Transform leftTop;
    public Transform rightBottom;

    private UniWebView _webView;

    private void Start()
    {
        GameAttribute.instance.tagBack = 0;
        StartCoroutine(InitWebView());
    }

    void OnDestroy()
    {
        GameAttribute.instance.tagBack = 1;    
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseClicked();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if (_webView == null)
            {
                StartCoroutine(InitWebView());
            }
            else
            {
                _webView.Show();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && _webView != null)
        {
            _webView.Hide();
        }
    }

    public void OnCloseClicked()
    {
        Destroy(gameObject);
    }

    IEnumerator InitWebView()
    {
        // Waits one fixed update before reading the anchor positions; the null check makes a
        // second start of the coroutine do nothing.
        yield return new WaitForFixedUpdate();

        if (_webView == null)
        {
            Camera camera = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>();
            Vector3 pos1 = camera.WorldToScreenPoint(leftTop.position);
            Vector3 pos2 = camera.WorldToScreenPoint(rightBottom.position);
            // Converts the anchors to insets from each screen edge, using height minus y for the
            // top because screen y grows upward. On 1280x720 with corners at (100, 650) and (1180,
            // 50), the insets are left 100, top 70, right 100 and bottom 50.
            int left = (int)(pos1.x);
            int top = (int)(Screen.height - pos1.y);
            int right = (int)(Screen.width - pos2.x);
            int bottom = (int)(pos2.y);

            string url = "http://203.0.113.10:6200/operate/announcement.html?platform=" + PlatformManager.platform;

            _webView = gameObject.AddComponent<UniWebView>();
            // Auto show is turned off, but Show is called right after Load.
            _webView.autoShowWhenLoadComplete = false;
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.backButtonEnable = false;
            _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
            _webView.url = url;
            _webView.Load();
            _webView.Show();
        }
    }
}
