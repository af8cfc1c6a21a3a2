// Stand-in for the UniWebView plug-in: a web view that loads its page over HTTP and is shown or
// hidden; the host prints the text of a shown page.
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public string url;
	/// <summary>The game's UniWebViewEdgeInsets: where the view sits on the screen.</summary>
	public object insets;
	public bool autoShowWhenLoadComplete;
	public bool backButtonEnable = true;
	public bool showSpinner = true;

	/// <summary>The loaded page as plain text; null until loaded.</summary>
	public string pageText { get; private set; }
	public bool shown { get; private set; }

	public void SetShowSpinnerWhenLoading(bool show)
	{
		showSpinner = show;
	}

	public void Load(string url)
	{
		this.url = url;
		Load();
	}

	public void Load()
	{
		StartCoroutine(LoadPage());
	}

	IEnumerator LoadPage()
	{
		WWW page = new WWW(url);
		yield return page;
		pageText = page.error != null ? "error " + page.error : Regex.Replace(Regex.Replace(page.text, "<[^>]*>", " "), "\\s+", " ").Trim();
		Debug.Log("Web view loaded " + url + ": " + pageText);
		if (autoShowWhenLoadComplete)
		{
			Show();
		}
	}

	public void Show()
	{
		shown = true;
	}

	public void Hide()
	{
		shown = false;
	}
}
