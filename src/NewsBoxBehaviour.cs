/*
 * News panel that slides in from below. Start parks it one height below its resting spot and
 * queries Parse for NewsBox objects; the query callback fills contentList and sets isDirty. OnGUI
 * then shows the current entry and tweens the panel up. Next and Previous cycle entries, each
 * change fading the content out, swapping text and links, and fading back in. Clicking opens the
 * entry's URL or else starts the level whose name equals its level link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine.UI;
using DG.Tweening;

public class NewsBoxBehaviour : MonoBehaviour {

	[System.Serializable]
	public class NewsBoxContent
	{
		public string urlLink;
		public string levelLink;
		public string title;
		public string content;

		public NewsBoxContent(string url, string level, string newTitle, string newContent)
		{
			urlLink = url;
            levelLink = level;
			title = newTitle;
			content = newContent;
		}
	}

	private string urlLink;
    private string levelLink;
    public Text titleText;
    public Text contentText;

	/// <summary>
	/// Set by the query callback and read by OnGUI, where the UI work is done.
	/// </summary>
	private bool isDirty = false;
	public CanvasGroup contentCanvas;
	public Button nextButton;
	public Button prevButton;

	private List<NewsBoxContent> contentList = new List<NewsBoxContent>();
	private int currentIndex = 0;

	private float targetY;

	// Use this for initialization
	void Start () {
        RectTransform t = GetComponent<RectTransform>();
		// Resting height the panel tweens back to once content arrives.
		targetY = t.localPosition.y;

		Vector2 pos = t.anchoredPosition;
		pos.y = -t.rect.height;
		GetComponent<RectTransform>().anchoredPosition = pos;
		UpdateList();
	}
	
	void OnGUI()
	{
		if(isDirty)
		{
			// An empty list still gets one localized no-connection entry.
			if(contentList.Count < 1)
			{
				contentList.Add(new NewsBoxContent(null, null, Localization.GetText("ID_NO_CONNECTION_TITLE"), Localization.GetText("ID_NO_CONNECTION")));
			}
			// The arrows appear only with two or more entries.
			bool active = contentList.Count > 1;
			prevButton.gameObject.SetActive(active);
			nextButton.gameObject.SetActive(active);
			UpdateContent();
			transform.DOLocalMoveY(targetY, 0.5f);
		}
	}

	public void ClickContent()
	{
		// A URL takes precedence over a level link; a level link matching no level name does
		// nothing.
		if(urlLink != null && urlLink.Length > 0)
		{
			Application.OpenURL(urlLink);
        } 
        else if(levelLink != null && levelLink.Length > 0)
        {
            LevelConfig[] levels = QuantumMoves.LevelManager.levels;
            for (int i = 0; i < levels.Length; i++)
            {
                if(levels[i].levelName == levelLink)
                {
                    QuantumMoves.MainMenu.ActivateMenu(null);
                    QuantumMoves.LevelManager.StartLevel(levels[i], 0);
                    QuantumMoves.InGameMenu.HideMenu();
                    break;
                }
            }
        }
	}
	

	private void UpdateList()
	{
		contentList.Clear();
        IEnumerable<ParseObject> newsList = null;

        var query = ParseObject.GetQuery("NewsBox");
        query.FindAsync().ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    isDirty = true;
                }
                newsList = t.Result as IEnumerable<ParseObject>;
                foreach (ParseObject news in newsList)
                {
                    // Entries with hidden set to true are skipped; url and level are read with
                    // TryGetValue, so they may be absent and stay null.
                    if (news.ContainsKey("hidden") && news.Get<bool>("hidden"))
                    {
                        continue;
                    }

                    string url;
                    news.TryGetValue("url", out url);
                    string level;
                    news.TryGetValue("level", out level);
                    NewsBoxContent nbc = new NewsBoxContent(url, level, news.Get<string>("title"), news.Get<string>("content"));
                    contentList.Add(nbc);
                }
                isDirty = true;
            });
        return;
	}

	private void UpdateContent()
	{
		isDirty = false;
		StartCoroutine(ContentCoroutine());
	}

	IEnumerator ContentCoroutine()
	{
		nextButton.interactable = false;
		prevButton.interactable = false;

		// Fades out over about 0.1 s, swaps texts and links while invisible, then fades in over
		// about 0.1 s; the buttons stay disabled meanwhile so a click cannot start a second fade
		// midway.
		while(contentCanvas.alpha > 0)
		{
			yield return null;
			contentCanvas.alpha -= Time.deltaTime / 0.1f;
		}
		contentCanvas.alpha = 0;
		urlLink = contentList[currentIndex].urlLink;
        levelLink = contentList[currentIndex].levelLink;
		titleText.text = contentList[currentIndex].title;
		contentText.text = contentList[currentIndex].content;

		while(contentCanvas.alpha < 1)
		{
			yield return null;
			contentCanvas.alpha += Time.deltaTime / 0.1f;
		}
		contentCanvas.alpha = 1;

		nextButton.interactable = true;
		prevButton.interactable = true;
		yield return null;
	}

	public void Next()
	{
		currentIndex++;
		// Wraps around: past the last entry goes to 0, and Previous below 0 goes to the last.
		if(currentIndex > contentList.Count-1)
		{
			currentIndex = 0;
		}
		UpdateContent();
	}

	public void Previous()
	{
		currentIndex--;
		if(currentIndex < 0)
		{
			currentIndex = contentList.Count-1;
		}
		UpdateContent();
	}

}
