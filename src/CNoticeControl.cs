/*
 * Fetches notice and event lists from a web service, keeps them in memory, downloads their images
 * and builds the popups that show them. SetNoticeData starts coroutines on the NGUI control item
 * that parse the JSON replies, strip some HTML from the notice text and pass each image name to
 * DownloadNoticeTexture. DownloadNoticeTexture serves textures from an in-memory dictionary first,
 * then from files under image_notice in persistent data, then from the network. Popups are not
 * opened directly: the Active methods set a flag and an index, and Update opens the matching popup
 * on its next run. A separate path shows the notice page in a native web view through WebMediator.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CNoticeControl : CControl
{
    /// <summary>
    /// One image found in a notice. strFile is the name or address taken from the tag, and strKey
    /// is its file name without extension, used as the texture cache key and as the name passed to
    /// EditUITexture.
    /// </summary>
    public struct stNoticeImage
    {
        public string strFile;
        public string strKey;
    }

    /// <summary>
    /// One notice as read by RequestNotice. strDate is the first ten characters of strStartDate,
    /// and strContents has its image tags already removed.
    /// </summary>
    public struct stWebNotice
    {
        public string strTitle;
        public string strDate;
        public string strContents;
        public string strStartDate;
        public List<stNoticeImage> lstNoticeImage;
    }

    /// <summary>
    /// One event. strKey is the cache key of its banner texture, which ShowEventPopup uses as the
    /// background.
    /// </summary>
    public struct stWebEvent
    {
        public string strTitle;
        public string strStartDate;
        public string strEndDate;
        public string strSummary;
        public string strKey;
    }

    public List<stWebNotice> m_lstWebNotice = new List<stWebNotice>();
    public List<stWebEvent> m_lstWebEvent = new List<stWebEvent>();

    /// <summary>
    /// These flags are set only after a successful reply, so SetNoticeData keeps sending requests
    /// until one succeeds.
    /// </summary>
    public bool bWebEventLoad = false;
    public bool bWebNoticeLoad = false;

    /// <summary>
    /// Request flags that Update reads and clears. Each stays set until the next Update, so setting
    /// one twice before then opens only one popup.
    /// </summary>
    public bool bActiveNotice = false;
    public bool bActiveNoticeList = false;
    public bool bActiveEvent = false;
    public bool bActiveEventList = false;

    /// <summary>
    /// Shared by notice and event requests, so whichever Active call ran last before Update decides
    /// the index for both.
    /// </summary>
    public int iActiveIndex = 0;
    public bool bCurrentActiveNotice = false;

    /// <summary>
    /// Evaluated once, when the type is first used. Downloaded images are stored here by file name
    /// and reused in later sessions.
    /// </summary>
    protected static readonly string imageDir = Application.persistentDataPath + "/image_notice/";

    /// <summary>
    /// Textures keyed by image key, filled from disk or the network. This class adds entries and
    /// never removes them.
    /// </summary>
    private Dictionary<string, Texture2D> dicUITexture = new Dictionary<string, Texture2D>();
    
    public CNoticeControl(EControlID eid, float fSize) : base(eid, fSize)
    {
    }
    public override void OnDestroy()
    {
    }
    public override void Init()
    {
    }
    public override void LoadFromFile()
    {
        // No file backs this control, so loading reports completion at once.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    public override void Update()
    {
        // The popups asked for by ActiveNoticeList/ActiveNotice open here, once.
        if (bActiveNoticeList)
        {
            bActiveNoticeList = false;
            ShowNoticeListPopup();
        }
        if (bActiveNotice)
        {
            bActiveNotice = false;
            ShowNoticePopup(iActiveIndex);
        }
        // The events from the first one not put away today, each closing one opening the next, and after the last
        // the web notice (the lobby's EH_btn_Event_close); one event alone is followed by the ones after it.
        if (bActiveEventList)
        {
            bActiveEventList = false;
            // The close handler is sent as a message to the control item's GameObject;
            // DontRequireReceiver keeps a missing handler from raising an error.
            m_clsNGUIControlItem.SendMessage("EH_btn_Event_close", SendMessageOptions.DontRequireReceiver);
        }
        if (bActiveEvent)
        {
            bActiveEvent = false;
            // The post-increment leaves iActiveIndex at the next event; for example,
            // ActiveEvent(0) shows event 0 and leaves 1.
            ShowEventPopup(iActiveIndex++);
        }
    }

    public void ActivateWebView(string websiteRoute)
    {
        // The margin set after loading uses integer division for its second value, so a screen
        // 1080 high gives 1080 / 10 - 2 = 106.
        WebMediator.LoadUrl(websiteRoute);

        // Show WebView at the specified margins.
        WebMediator.SetMargin(5, Screen.height / 10 - 2, 5, 5);
    }

    public void ShowWebView()
    {
        WebMediator.Show();
    }
    public void DeactivateWebView()
    {
        WebMediator.Hide();
        // Loading a blank page after hiding means a later ShowWebView without a new LoadUrl shows
        // nothing from the previous page.
        WebMediator.LoadUrl("about:blank");
    }
    private void ProcessMessages()
    {
        WebMediator.PollMessage();
    }

    /// <summary>
    /// This lower-case init is separate from the Init override, which does nothing; only this
    /// method calls WebMediator.Install.
    /// </summary>
    public void init()
    {
        WebMediator.Install();
    }

    public void ActiveNoticeList()
    {
        bActiveNoticeList = true;        
    }
    public void ActiveEventList()
    {
        bActiveEventList = true;        
    }

    public void ActiveNotice(int i = 0)
    {
        bActiveNotice = true;
        iActiveIndex = i;
    }

    public void ActiveEvent(int index = 0)
    {
        bActiveEvent = true;
        iActiveIndex = index;
    }

    public void ActiveInWebNotice()
    {
        // Reuses the notice popup prefab but hides its content area, since the page is shown in
        // the web view instead.
        GameObject popup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));
        m_clsNGUIControlItem.AddDynamicUI(popup.transform, "Anchor", "");
        m_clsNGUIControlItem.AddPopupUI("popup_notice(Clone)");

        m_clsNGUIControlItem.ActiveUI("content", false, true);
        m_clsNGUIControlItem.EditButtonLinkScript("Btt_notice_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
        m_clsNGUIControlItem.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        // appCode is UpdateServer plus one, so server 0 requests appCode 1. The same rule builds
        // the notice and event request addresses below.
        ActivateWebView(@"http://notice.example/mobile/notice/notice_list?appCode=" + (CSingleton<CClient>.Instance.UpdateServer+1));

        ShowWebView();
    }

    public void SetNoticeData()
    {
        // Each list is fetched only until it has loaded once, and a call made while a request is
        // still pending starts another request.
        if (!bWebNoticeLoad)
            SetWebNotice();
        if (!bWebEventLoad)
            SetWebEvent();
    }
    private void SetWebNotice()
    {
        WWW reqWWW = new WWW(@"http://notice.example/app/news/notice/notice_pop?Topcnt=10&appCode=" + (CSingleton<CClient>.Instance.UpdateServer+1));

        // StartCoroutine runs on the control item's MonoBehaviour, so the request stops being
        // processed if that object is destroyed or disabled.
        m_clsNGUIControlItem.StartCoroutine(RequestNotice(reqWWW));
    }

    private void SetWebEvent()
    {
        WWW reqWWW = new WWW(@"http://notice.example/app/news/event/event_pop?appCode=" + (CSingleton<CClient>.Instance.UpdateServer+1));

        m_clsNGUIControlItem.StartCoroutine(RequestEvent(reqWWW));
    }

    IEnumerator RequestNotice(WWW www)
    {
        // Yielding the WWW resumes once the request finishes. A failed request leaves both the
        // list and the flag untouched.
        yield return www;

        if (www.error == null)
        {
            SimpleJSON.JSONNode jsonListCnt = SimpleJSON.JSON.Parse(www.text);
            int iListCnt = int.Parse((string)jsonListCnt["noticeList_top"]);
            // With a count of 0, the old list is kept but the flag is still set below, so no
            // further request is made.
            if (iListCnt > 0)
            {
                m_lstWebNotice.Clear();

                // As with events, the notices are read for the full count the service reports.
                for (int i = 0; i < iListCnt; i++)
                {
                    stWebNotice tmpNotice = new stWebNotice();

                    tmpNotice.strTitle = (string)jsonListCnt["noticeList"][i]["noticeTitle"];
                    tmpNotice.strStartDate = (string)jsonListCnt["noticeList"][i]["noticeSDate"];

                    // Substring(0, 10) needs a start date of at least ten characters. A shorter
                    // one throws ArgumentOutOfRangeException and stops this coroutine.
                    tmpNotice.strDate = tmpNotice.strStartDate.Substring(0, 10);

                    tmpNotice.lstNoticeImage = new List<stNoticeImage>();

                    // 텍스트 전처리
                    tmpNotice.strContents = (string)jsonListCnt["noticeList"][i]["noticeContent"];
                    // Only these exact lower-case and upper-case forms are removed. Mixed case, or
                    // tags with attributes such as <p class=...>, stay in the text.
                    tmpNotice.strContents = tmpNotice.strContents.Replace("<p>", "");
                    tmpNotice.strContents = tmpNotice.strContents.Replace("</p>", "");

                    tmpNotice.strContents = tmpNotice.strContents.Replace("</strong>", "");
                    tmpNotice.strContents = tmpNotice.strContents.Replace("<strong>", "");

                    tmpNotice.strContents = tmpNotice.strContents.Replace("<em>", "");
                    tmpNotice.strContents = tmpNotice.strContents.Replace("</em>", "");

                    tmpNotice.strContents = tmpNotice.strContents.Replace("<STRONG>", "");
                    tmpNotice.strContents = tmpNotice.strContents.Replace("</STRONG>", "");

                    tmpNotice.strContents = tmpNotice.strContents.Replace("<EM>", "");
                    tmpNotice.strContents = tmpNotice.strContents.Replace("</EM>", "");

                    // 이미지 전처리
                    System.Text.RegularExpressions.Regex oRegex = new System.Text.RegularExpressions.Regex(@"<img[^>]*name=""([^""]*?)"" [^>]*\/?>");

                    string szText = tmpNotice.strContents;

                    // The pattern captures the name attribute of an img tag when a space follows
                    // its closing quote. For example, <img name="a/b1.png" src=...> gives the file
                    // "a/b1.png" and the key "b1".
                    System.Text.RegularExpressions.MatchCollection matchCollection = oRegex.Matches(szText);

                    foreach (System.Text.RegularExpressions.Match match in matchCollection)
                    {
                        stNoticeImage tmpImage = new stNoticeImage();

                        tmpImage.strFile = match.Groups[1].Value;
                        tmpImage.strKey = System.IO.Path.GetFileNameWithoutExtension(tmpImage.strFile);

                        // Fetching starts while parsing, so each image is already requested before
                        // any popup asks for it.
                        DownloadNoticeTexture(tmpImage.strKey, tmpImage.strFile);

                        tmpNotice.lstNoticeImage.Add(tmpImage);
                    }

                    // Every matched tag is removed from the text; the images are laid out
                    // separately from lstNoticeImage.
                    tmpNotice.strContents = oRegex.Replace(tmpNotice.strContents, "");

                    m_lstWebNotice.Add(tmpNotice);
                }
            }
            bWebNoticeLoad = true;
        }
    }

    IEnumerator RequestEvent(WWW www)
    {
		yield return www;

		if (www.error == null)
		{
			SimpleJSON.JSONNode jsonListCnt = SimpleJSON.JSON.Parse(www.text);
			// Events are read for the full count the service reports.
			int iListCnt = int.Parse((string)jsonListCnt["listCnt"]);
			if (iListCnt > 0)
			{
				m_lstWebEvent.Clear();

				for (int i = 0; i < iListCnt; i++)
				{
					stWebEvent tmpEvent = new stWebEvent();

					tmpEvent.strTitle = (string)jsonListCnt["eventList"][i]["eventTitle"];
					tmpEvent.strStartDate = (string)jsonListCnt["eventList"][i]["eventSDate"];
					tmpEvent.strEndDate = (string)jsonListCnt["eventList"][i]["eventEDate"];
					tmpEvent.strSummary = (string)jsonListCnt["eventList"][i]["eventSummary"];


					// Each event has exactly one banner, which goes through the same cache and
					// download path as notice images.
					string strEventBanner = (string)jsonListCnt["eventList"][i]["eventBanner"];

					stNoticeImage tmpImage = new stNoticeImage();

					tmpImage.strFile = strEventBanner;
					tmpImage.strKey = System.IO.Path.GetFileNameWithoutExtension(tmpImage.strFile);

					DownloadNoticeTexture(tmpImage.strKey, tmpImage.strFile);

					// Only the key is kept; the texture itself is looked up in dicUITexture when
					// the popup opens.
					tmpEvent.strKey = tmpImage.strKey;

					m_lstWebEvent.Add(tmpEvent);
				}
			}
			bWebEventLoad = true;
		}
	}

    public void DownloadNoticeTexture(string strKey, string strPath)
    {
        // An empty key or path, or no control item to apply the texture to, means nothing is
        // loaded or cached.
        if (string.IsNullOrEmpty(strKey)) return;
        if (string.IsNullOrEmpty(strPath)) return;
        if (m_clsNGUIControlItem == null) return;

        if (dicUITexture.ContainsKey(strKey))
        {
            // A cached texture is applied immediately to the UI element named by the key.
            m_clsNGUIControlItem.EditUITexture(strKey, dicUITexture[strKey]);
        }
        else
        {
			// The disk cache is keyed by file name alone, so two addresses ending in the same file
			// name share one file.
			string filename = System.IO.Path.GetFileName(strPath);

			if (File.Exists(imageDir + filename))
			{
				byte[] file = System.IO.File.ReadAllBytes(imageDir + filename);
				// LoadImage on the 1x1 texture decodes the file to learn its size; a second
				// texture is then created at that size and decoded again.
				Texture2D texture = new Texture2D(1, 1);
				texture.LoadImage(file);
				texture = new Texture2D(texture.width, texture.height);
				texture.LoadImage(file);

				// The memory cache was checked just above in the same call, so the key is still
				// absent for this Add.
				dicUITexture.Add(strKey, texture);
				m_clsNGUIControlItem.EditUITexture(strKey, dicUITexture[strKey]);
			}
			else
			{
				// When the image is in neither cache, the coroutine caches the texture and applies
				// it once the download completes.
				m_clsNGUIControlItem.StartCoroutine(DownloadNoticeImage(strKey, strPath));
			}
		}
    }

    private IEnumerator DownloadNoticeImage(string bundleName, string assetBundleUrl)
    {
		string filename = System.IO.Path.GetFileName(assetBundleUrl);
		
		if (File.Exists(imageDir + filename))
		{
			byte[] file = System.IO.File.ReadAllBytes(imageDir + filename);
			Texture2D texture = new Texture2D(1, 1);
			texture.LoadImage(file);
			texture = new Texture2D(texture.width, texture.height);
			texture.LoadImage(file);

			dicUITexture.Add(bundleName, texture);
			m_clsNGUIControlItem.EditUITexture(bundleName, dicUITexture[bundleName]);
		}
		else
		{
			using (WWW reqWWW = new WWW(assetBundleUrl))
			{
				// Polled once per frame until the request completes.
				while (reqWWW.isDone == false)
				{
					yield return null;
				}

				if (reqWWW.error != null)
				{
					// On error nothing is cached, so a later DownloadNoticeTexture call for the
					// same key tries again.
					yield break;
				}

				// The key must still be absent here. If a second download of the same key finishes
				// first, this Add throws ArgumentException.
				dicUITexture.Add(bundleName, reqWWW.texture);
				m_clsNGUIControlItem.EditUITexture(bundleName, dicUITexture[bundleName]);
				
				if (!Directory.Exists(imageDir))
				{
					Directory.CreateDirectory(imageDir);
				}
				// The raw downloaded bytes are written as they are, so a later session can decode
				// them from disk with LoadImage.
				System.IO.File.WriteAllBytes(imageDir + filename, reqWWW.bytes);
			}
		}
    }

    public void ShowNoticePopup(int index = 0)
    {
        GameObject noticePopup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));
        m_clsNGUIControlItem.AddDynamicUI(noticePopup.transform, "Anchor", "");
        m_clsNGUIControlItem.AddPopupUI("popup_notice(Clone)");
                        
        m_clsNGUIControlItem.EditButtonLinkScript("Btt_notice_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
        m_clsNGUIControlItem.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        // An index past the end of the list still leaves an empty popup with only the close
        // button.
        if (index < m_lstWebNotice.Count)
        {
            GameObject noticeTitle = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_title_element"));
            m_clsNGUIControlItem.AddDynamicUI(noticeTitle.transform, "notice_item_element", "");
            
            m_clsNGUIControlItem.EditUILabelText("txt_notice_title", m_lstWebNotice[index].strTitle);
            m_clsNGUIControlItem.EditUILabelText("txt_notice_date", m_lstWebNotice[index].strDate);
            
            m_clsNGUIControlItem.EditUILabelText("txt_ok_detail", "목록보기");
            
            // Here the detail button runs EH_btn_Notice, while in the list popup the same title
            // element's button runs EH_btn_Detail.
            m_clsNGUIControlItem.EditButtonLinkFunction("Btt_ok_detail", "EH_btn_Notice", UIButtonMessage.Trigger.OnClick);
            m_clsNGUIControlItem.EditButtonLinkScript("Btt_ok_detail", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);

            m_clsNGUIControlItem.SetLocalPosition("notice_title_element(Clone)", new Vector3(-3f, 147f, 3f));

            GameObject noticeContent = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_txt"));
            m_clsNGUIControlItem.AddDynamicUI(noticeContent.transform, "notice_item_element", "content");

            m_clsNGUIControlItem.EditUILabelText("notice_txt(Clone)content", m_lstWebNotice[index].strContents);
            m_clsNGUIControlItem.EditScale("notice_txt(Clone)content", new Vector3(16f, 16f));
            m_clsNGUIControlItem.SetLocalPosition("notice_txt(Clone)content", new Vector3(-338f, 107f));
            
            // cur_y measures downward from the title's y of 147. It starts as the label height
            // plus a gap of 50 before the first picture.
            float cur_y = m_clsNGUIControlItem.GetUILabelHeight("notice_txt(Clone)content");
            cur_y += 50;

            // A picture not yet in dicUITexture gets an element but no texture, size or position,
            // and it takes no vertical space.
            for (int i = 0; i < m_lstWebNotice[index].lstNoticeImage.Count; i++)
            {
                GameObject noticePic = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_pic"));
                m_clsNGUIControlItem.AddDynamicUI(noticePic.transform, "notice_item_element", i.ToString());

                if (dicUITexture.ContainsKey(m_lstWebNotice[index].lstNoticeImage[i].strKey))
                {
                    Texture2D tmpTex = dicUITexture[m_lstWebNotice[index].lstNoticeImage[i].strKey];
                    m_clsNGUIControlItem.EditUITexture("notice_pic(Clone)" + i, tmpTex);
                    m_clsNGUIControlItem.EditScale("notice_pic(Clone)" + i, new Vector3(tmpTex.width, tmpTex.height, 0f));
                    // Each picture is centred half its height (integer division) below cur_y. For
                    // example, a label height of 200 gives cur_y 250, so a picture 100 high sits
                    // at 147 - 300 = -153, and cur_y then becomes 360.
                    m_clsNGUIControlItem.SetLocalPosition("notice_pic(Clone)" + i, new Vector3(-3f, 147f - (cur_y + tmpTex.height / 2) , 0f));
                    
                    cur_y += (tmpTex.height+10);
				}
			}

            GameObject pop = m_clsNGUIControlItem.GetUI("notice_item_element").gameObject;
            BoxCollider col = (BoxCollider)pop.GetComponent(typeof(BoxCollider));
            // The collider is resized to the stacked content height and shifted down by half of
            // it, so it spans from the element's origin to cur_y below.
            col.size = new Vector3(col.size.x, cur_y, -2.0f);
            col.center = new Vector3(col.center.x, -(cur_y / 2), col.center.z);
        }
        m_clsNGUIControlItem.SetUIGridRepositionNow("notice_grid", true);
    }

    void ShowNoticeListPopup()
    {
        GameObject noticePopup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice_list"));
        m_clsNGUIControlItem.AddDynamicUI(noticePopup.transform, "Anchor", "");
        m_clsNGUIControlItem.AddPopupUI("popup_notice_list(Clone)");

        m_clsNGUIControlItem.EditButtonLinkScript("Btt_notice_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
        m_clsNGUIControlItem.EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close", UIButtonMessage.Trigger.OnClick);

        // Element names get the row number as a suffix, so row i's labels and button are addressed
        // as txt_notice_title + i and so on.
        for (int i = 0; i < m_lstWebNotice.Count; i++)
        {
            GameObject noticeTitle = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/notice_title_element"));
            m_clsNGUIControlItem.AddDynamicUI(noticeTitle.transform, "notice_grid", i.ToString());

            m_clsNGUIControlItem.EditUILabelText("txt_notice_title" + i, m_lstWebNotice[i].strTitle);
            m_clsNGUIControlItem.EditUILabelText("txt_notice_date" + i, m_lstWebNotice[i].strDate);
            
            m_clsNGUIControlItem.EditButtonLinkFunction("Btt_ok_detail" + i, "EH_btn_Detail", UIButtonMessage.Trigger.OnClick);
            m_clsNGUIControlItem.EditButtonLinkScript("Btt_ok_detail" + i, m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
            // Attaches the row number to the button, so its handler can tell which notice was
            // chosen.
            m_clsNGUIControlItem.SetUIData("Btt_ok_detail" + i, i, UIButtonMessage.Trigger.OnClick);
        }

          m_clsNGUIControlItem.SetUIGridRepositionNow("notice_grid", true);
    }

    public void ShowEventPopup(int index = 0)
    {
        // An index past the end of the event list opens nothing at all.
        if (index < m_lstWebEvent.Count)
        {
            GameObject eventPopup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice_list"));
            m_clsNGUIControlItem.AddDynamicUI(eventPopup.transform, "Anchor", "");
            // Instantiate names the clone after the prefab with "(Clone)" appended, so this is the
            // same name ShowNoticeListPopup registers.
            m_clsNGUIControlItem.AddPopupUI(eventPopup.transform.name);

            m_clsNGUIControlItem.EditButtonLinkScript("Btt_event_close", m_clsNGUIControlItem, UIButtonMessage.Trigger.OnClick);
            m_clsNGUIControlItem.EditButtonLinkFunction("Btt_event_close", "EH_btn_Event_close", UIButtonMessage.Trigger.OnClick);

            // A banner that has not finished downloading leaves the background as it is.
            Texture2D tmpTex = dicUITexture.ContainsKey(m_lstWebEvent[index].strKey) ? dicUITexture[m_lstWebEvent[index].strKey] : null;
            m_clsNGUIControlItem.EditUITexture("popup_bg_event", tmpTex);
        }
    }
}
