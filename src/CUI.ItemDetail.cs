/*
 * Fills item detail popups and runs the image-share reward flow for a partial UI class.
 * SetDetailIfomation writes an item's icon, rarity, part, stat, option text, level and price into
 * widgets whose names end in a caller-given suffix, and GetOptionStringKey supplies the option
 * line. The share handlers read a reward type stored on the pressed button, hide the share buttons
 * through ActiveShareRewardButton and hand the post to CSoomlaManager. ShareImageCallback then
 * either sends a reward request to the game server and shows a wait popup, or shows the share
 * buttons again. Small nested classes hold per-widget state for timed fade, impact, move, rotate,
 * fill and activation effects.
 */
using GameServer;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    /// <summary>
    /// Every widget name is a fixed prefix plus suffix, so one call fills exactly one copy of the
    /// layout. Calling it twice with different suffixes fills two copies side by side. closeAll
    /// chooses which handler the close button calls.
    /// </summary>
    protected void SetDetailIfomation(CItem item, string suffix, bool closeAll = false)
    {
        // Atlas path, part label and stat label all come from the part type, so items of the same
        // part share one atlas.
        var atlasPath = this.GetItemPartAtlas(item.Info.partType);
        var partName = this.GetItemPartName(item.Info.partType);
        var partStat = this.GetItemPartStat(item.Info.partType);

        // The part atlas is loaded as a prefab and its UIAtlas component is taken from it. The
        // atlas is set on the icon before the sprite name, and it is reused below for the rune
        // color sprite.
        var atlasObject = (GameObject)ResourceSwitcher.Load(atlasPath, typeof(GameObject));
        var atlas = (UIAtlas)atlasObject.GetComponent(typeof(UIAtlas));

        this.EditUISpriteAtlas("prev_item_icon" + suffix, atlas);
        this.EditUISprite("prev_item_icon" + suffix, item.Info.resName);
        this.EditUISprite("popup_item_grade" + suffix, "rarity_" + item.Info.idxRarity);
        // The aura is shown only when idxRarity is above 4. For example, rarity 5 shows it and
        // rarity 4 hides it.
        this.ActiveUI("prev_item_aura" + suffix, item.Info.idxRarity > 4 && true, true);

        this.EditUILabelText("popup_item_parts" + suffix, partName);
        this.EditUILabelText("popup_item_name" + suffix, null, item.Info.name);
        // The stat line is the part's stat label, then " +", then the calculated value. For
        // example, a label "ATK" and a value of 120 give "ATK +120".
        this.EditUILabelText("popup_item_stat" + suffix, partStat + " +" + this.CalcItemPartStat(item, -1, -1, -1));
        // The added-stat label is hidden here in every case.
        this.ActiveUI("popup_item_add" + suffix, false, true);

        // Accessory, material and costume parts hide grade, stat, exp bar, level and color. Weapon
        // and armor show the first four and hide color. Necklace, ring and earring only touch the
        // color sprite, so their other widgets keep whatever state an earlier call left. Any other
        // part type changes none of these widgets.
        switch (item.Info.partType)
        {
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.material:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:

                this.ActiveUI("popup_item_grade" + suffix, false, true);
                this.ActiveUI("popup_item_stat" + suffix, false, true);
                this.ActiveUI("exp_bar" + suffix, false, true);
                this.ActiveUI("popup_item_Lv" + suffix, false, true);
                this.ActiveUI("prev_item_color" + suffix, false, true);

                break;

            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:

                this.ActiveUI("popup_item_grade" + suffix, true, true);
                this.ActiveUI("popup_item_stat" + suffix, true, true);
                this.ActiveUI("exp_bar" + suffix, true, true);
                this.ActiveUI("popup_item_Lv" + suffix, true, true);
                this.ActiveUI("prev_item_color" + suffix, false, true);

                break;

            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring:

                this.EditUISpriteAtlas("prev_item_color" + suffix, atlas);
                this.ActiveUI("prev_item_color" + suffix, true, true);

                // Each jewelry part gets its own rune color sprite: necklace uses 01, ring uses 02
                // and earring uses 03.
                switch (item.Info.partType)
                {
                    case CItemInfo.e_Part.necklace: this.EditUISprite("prev_item_color" + suffix, "rune_color_01"); break;
                    case CItemInfo.e_Part.ring: this.EditUISprite("prev_item_color" + suffix, "rune_color_02"); break;
                    case CItemInfo.e_Part.earring: this.EditUISprite("prev_item_color" + suffix, "rune_color_03"); break;
                }

                break;
        }

        // When there is option text, it goes in through the third argument. When there is none,
        // the label is cleared so that text from a previously shown item does not remain.
        if (this.GetOptionStringKey(item).Length > 0)
        {
            this.EditUILabelText("popup_item_option" + suffix, null, this.GetOptionStringKey(item));
        }
        else
        {
            this.EditUILabelText("popup_item_option" + suffix, string.Empty);
        }

        this.EditUILabelText("popup_item_etc" + suffix, null, item.Info.desc);

        // The level label reads current over maximum. For example, LEVEL 3 with maxLevel 10 gives
        // "Lv.3 / 10".
        this.EditUILabelText("popup_item_Lv" + suffix, "Lv." + item.LEVEL.ToString() + " / " + item.Info.maxLevel.ToString());
        this.EditUILabelText("popup_txt_item_gold_num" + suffix, this.InsertComma(item.Info.buyCost.ToString()));

        // The button is linked to this component first, so the function name set next is resolved
        // on it. With closeAll the button calls Close_AllPopup; otherwise it calls RemovePopupUI.
        this.EditButtonLinkScript("Btt_close_detail" + suffix, this, UIButtonMessage.Trigger.OnClick);

        if (closeAll == true)
        {
            this.EditButtonLinkFunction("Btt_close_detail" + suffix, "Close_AllPopup", UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            this.EditButtonLinkFunction("Btt_close_detail" + suffix, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        }
    }

    /// <summary>
    /// Returns localized display text rather than a key. Only the first entry of OPTION is looked
    /// at. The result is empty when the item has no options or when that option's type is not one
    /// of the seven listed.
    /// </summary>
    public string GetOptionStringKey(CItem item)
    {
        var text = string.Empty;

        if (item.OPTION.Count > 0)
        {
            switch (item.OPTION[0].eOption)
            {
                case eItemOption.aim_speed:
                    text = CLocalization.Get("script_const_player_AIM");
                    break;

                case eItemOption.critical_rate:
                    text = CLocalization.Get("script_const_player_CRI");
                    break;

                case eItemOption.hp_up:
                    text = CLocalization.Get("script_const_player_HP_add");
                    break;

                case eItemOption.critical_damage:
                    text = CLocalization.Get("script_const_player_cri_attack_add");
                    break;

                case eItemOption.damage_up:
                    text = CLocalization.Get("script_const_player_attack_add");
                    break;

                case eItemOption.damage_down:
                    text = CLocalization.Get("script_const_player_attack_reduce");
                    break;

                case eItemOption.skill_damage_up:
                    text = CLocalization.Get("script_const_player_skill_attack_add");
                    break;
            }
        }

        return text;
    }

    /// <summary>
    /// Uses the same mapping, keyed by itemOptionType cast to eItemOption, so both overloads must
    /// change together when an option type is added. Unlisted values return an empty string.
    /// </summary>
    public string GetOptionStringKey(CItemInfo info)
    {
        var text = string.Empty;

        switch ((eItemOption)info.itemOptionType)
        {
            case eItemOption.aim_speed:
                text = CLocalization.Get("script_const_player_AIM");
                break;

            case eItemOption.critical_rate:
                text = CLocalization.Get("script_const_player_CRI");
                break;

            case eItemOption.hp_up:
                text = CLocalization.Get("script_const_player_HP_add");
                break;

            case eItemOption.critical_damage:
                text = CLocalization.Get("script_const_player_cri_attack_add");
                break;

            case eItemOption.damage_up:
                text = CLocalization.Get("script_const_player_attack_add");
                break;

            case eItemOption.damage_down:
                text = CLocalization.Get("script_const_player_attack_reduce");
                break;

            case eItemOption.skill_damage_up:
                text = CLocalization.Get("script_const_player_skill_attack_add");
                break;
        }

        return text;
    }

    protected virtual void EH_btn_ShareImage(object sender)
    {
        int shareRewardType = 0;

        // The sender must be a GameObject and any attached data must be a boxed int, or the casts
        // throw. With no data attached, the reward type stays 0.
        object shareData = this.GetUIData(((Object)(GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
        if (shareData != null)
            shareRewardType = (int)shareData;

        // The screenshot path sits under persistentDataPath. It is passed to the ShowShareImage
        // coroutine together with the reward type.
        string filePath = System.IO.Path.Combine(Application.persistentDataPath, "temp_screen_shot.png");
        StartCoroutine(ShowShareImage(filePath, (CUnitControl.E_SHARE_REWARD_TYPE)shareRewardType));
    }

    protected virtual void EH_btn_ShareImage_Facebook(object sender)
    {
        int iShareRewardType = 0;

        // The data is read from the button the same way as in EH_btn_ShareImage and defaults to 0
        // when none is attached.
        object shareData = this.GetUIData(((Object)(GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
        if (shareData != null)
            iShareRewardType = (int)shareData;

        string strTitle = string.Empty;

        // Type 6 uses the title held on CSoomlaManager. Every other type builds a localization key
        // from its number; for example, type 2 reads "script_facebookshare_title_type2".
        if (iShareRewardType == 6)
            strTitle = CSoomlaManager.Instance.m_strTitle;
        else
            strTitle = CLocalization.Get("script_facebookshare_title_type" + iShareRewardType.ToString());

        // The share buttons are hidden while the post is in progress. ShareImageCallback shows
        // them again when the result is not "TRUE".
        this.ActiveShareRewardButton(false);
        CSoomlaManager.Instance.SoomlaShareImage(Soomla.Profile.Provider.FACEBOOK, strTitle, string.Empty, iShareRewardType);
    }

    /// <summary>
    /// Applies the same visibility to every share and continue button across the share popups,
    /// including the chapter-clear and level-up variants.
    /// </summary>
    public void ActiveShareRewardButton(bool active)
    {
        ActiveUI("Btt_facebook_connect", active, true);
        ActiveUI("popup_Btt_share", active, true);
        ActiveUI("popup_Btt_continue", active, true);
        ActiveUI("Btt_popup_share_reward", active, true);
        ActiveUI("Btt_popup_share_continue", active, true);
        ActiveUI("Btt_popup_share_rewardWinning", active, true);
        ActiveUI("Btt_popup_share_continueWinning", active, true);

        // 챕터 클리어 보상 공유
        ActiveUI("Btt_facebook_connect_chapter", active, true);
        ActiveUI("popup_Btt_continue_chapter", active, true);

        // 레벨 업 보사 공유
        ActiveUI("Btt_facebook_connect_levelup", active, true);
        ActiveUI("popup_Btt_continue_levelup", active, true);
    }

    /// <summary>
    /// Closes the current popup and then both share popup clones by their instance names. It then
    /// releases the screenshot held by CSoomlaManager.
    /// </summary>
    protected virtual void EH_btn_Continue()
    {
        this.RemovePopupUI();
        this.RemovePopupUI("popup_share_reward(Clone)");
        this.RemovePopupUI("popup_share_result(Clone)");

        CSoomlaManager.Instance.ScreenshotDestroy();
    }

    /// <summary>
    /// Facebook SDK 연동 부분
    /// </summary>
    /// <param name="result">TRUE, FALSE</param>
    /// <param name="postUrl">페이스북에서 넘겨주는 포스팅한 url 주소, 일반적으로 "" 이다</param>
    public virtual void ShareImageCallback(string result, string postUrl, int shareType)
    {
        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);

        // The comparison is exact and case-sensitive, so any other string, such as "true" or an
        // empty string, takes the failure branch.
        if (result == "TRUE")
        {
            var gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
            // On success the reward request goes to the game server with the same share type, and
            // a waiting popup replaces the share buttons. onProcessGS_C_SHARE_REWARD removes the
            // top popup and destroys the screenshot.
            gameClient.SendC_GS_SHARE_REWARD(shareType);

            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            // The coroutine is started by name with argument 10. Unity only lets a coroutine be
            // stopped by name if it was started by name.
            this.StartCoroutine("WaitForCloseEmpty", 10);
        }
        else
        {
            this.ActiveShareRewardButton(true);
        }
    }

    /// <summary>
    /// Dismisses the OK popup, then reports "FALSE" with the share type stored on CSoomlaManager,
    /// which shows the share buttons again.
    /// </summary>
    public void UploadImageFailed()
    {
        this.EH_btn_popup_set_ok_OK();
        this.ShareImageCallback("FALSE", string.Empty, CSoomlaManager.Instance.m_iShareFacebookType);
    }

    public void ResetTutorialClearBtt()
    {
        var visible = false;

        // Each link of the chain is checked for null before the clear rank is read, so the button
        // is simply hidden while the client, user or user info is not ready, or while the clear-map
        // list is not loaded yet.
        if (CSingleton<CClient>.Instance != null && CSingleton<CClient>.Instance.GameUser != null && CSingleton<CClient>.Instance.GameUser.User_Info != null && CSingleton<CClient>.Instance.GameUser.User_Info.IsClearMapLoaded == true)
        {
            // The share button appears only for a clear rank of C or higher on the selected map;
            // every other case leaves visible false.
            if (CSingleton<CClient>.Instance.GameUser.User_Info.GetClearMapRank(CSingleton<CClient>.Instance.GameMode.m_nStageID) >= CUnitControl.e_Rank.C)
            {
                visible = true;
                this.EditButtonLinkScript("Btt_facebook_share_player", this, UIButtonMessage.Trigger.OnClick);
                this.EditButtonLinkFunction("Btt_facebook_share_player", "ShowTutorialClearShareRewardPopup", UIButtonMessage.Trigger.OnClick);

                CUnitControl uc = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
                // The label shows the tutorial-clear reward count. For example, a value of 3 gives
                // "x3 FREE".
                this.EditUILabelText("txt_facebook_request_player", "x" + uc.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_TUTORIALCLEAR).ToString() + " FREE");
            }
        }

        this.ActiveUI("Btt_facebook_share_player", visible, true);
    }

    /// <summary>
    /// Builds the share result popup under "Anchor" and registers it as a popup. It picks a random
    /// background, fills the message, takes a screenshot, and then schedules removal of the popup
    /// after one second.
    /// </summary>
    void ShowTutorialClearShareRewardPopup()
    {
        var go = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));

        this.AddDynamicUI(go.transform, "Anchor", string.Empty);
        this.AddPopupUI("popup_share_result(Clone)");

        this.EditButtonLinkScript("Btt_touch", this, UIButtonMessage.Trigger.OnClick);
        this.EditButtonLinkFunction("Btt_touch", string.Empty, UIButtonMessage.Trigger.OnClick);

        this.ActiveUI("Facebook_event", true, true);

        // System.Random.Next excludes its upper bound, so the index runs from 1 to 6 and the
        // sprite is "sns_01" through "sns_06".
        int imageIndex = new System.Random().Next(1, 7);
        string strImageName = "sns_0" + imageIndex.ToString();
        this.EditUISprite("Share_image_bg", strImageName);

        this.ActiveUI("Btt_facebook_connect", false, true);
        this.ActiveUI("popup_Btt_continue", false, true);
        this.ActiveUI("popup_bg_b", false, true);

        string strMessage = CLocalization.Get("script_facebookshare_msg_type5");
        // The full message is stored on CSoomlaManager before it is split, so the stored copy
        // keeps any text before the colon.
        CSoomlaManager.Instance.m_strMessage = strMessage;

        this.EditUILabelText("ItemUILabel_txt", "4STORY M");
        // Only the part after the first colon is shown. For example, "a:b" shows "b", and "a:b:c"
        // also shows "b".
        string[] messageParts = strMessage.Split(':');
        this.EditUILabelText("ItemUILabel", messageParts[1]);

        // The screenshot coroutine is started before the one-second removal coroutine, so the
        // capture begins while the popup is still on screen.
        StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshot(null));
        StartCoroutine(RemoveShareTutorialClearPopup(1f));
    }

    /// <summary>
    /// Returns the sign of the tick difference: 1, -1 or 0. Only Ticks are compared, so two values
    /// with equal ticks but different DateTimeKind count as equal.
    /// </summary>
    protected int CompareDateTime(System.DateTime left, System.DateTime right)
    {
        var diff = left.Ticks - right.Ticks;

        if (diff > 0)
        {
            return 1;
        }

        if (diff < 0)
        {
            return -1;
        }

        return 0;
    }

    public void ChangeParent(GameObject target, Transform parent)
    {
        // The widgets are collected before reparenting. The parameterless GetComponentsInChildren
        // skips inactive objects, so inactive widgets are not notified.
        var widgets = target.GetComponentsInChildren<UIWidget>();

        target.transform.parent = parent;

        foreach (var widget in widgets)
        {
            // Each widget collected under the target is told that its parent changed once the
            // transform has moved.
            widget.ParentHasChanged();
        }
    }

    #region Event handlers

    /// <summary>
    /// The handlers in this region are empty virtual hooks; derived UI classes override the ones
    /// they need.
    /// </summary>
    public virtual void onTelephoneState(string state)
    {

    }

    public virtual void onAuthAccount(string account)
    {

    }

    public virtual void onSpringPanelFinished()
    {

    }

    public virtual void onDragStart(UIDraggablePanel panel)
    {

    }

    public virtual void onDragFinished(UIDraggablePanel panel)
    {

    }

    public virtual void onLoginFinished(Soomla.Profile.Provider provider)
    {

    }

    /// <summary>
    /// Removes the top popup and frees the share screenshot.
    /// </summary>
    public virtual void onProcessGS_C_SHARE_REWARD()
    {
        this.RemovePopupUI();
        CSoomlaManager.Instance.ScreenshotDestroy();
    }

    #endregion

    /// <summary>
    /// Snapshot of a widget's position, scale and color, taken through the constructor.
    /// </summary>
    private class COriginalUIInfo
    {
        public Vector3 m_vPosition;
        public Vector3 m_vScale;
        public Color m_Color;

        public COriginalUIInfo(Vector3 position, Vector3 scale, Color color)
        {
            this.m_vPosition = position;
            this.m_vScale = scale;
            this.m_Color = color;
        }
    }

    #region 애니메이션 효과

    /// <summary>
    /// Pairs a UI object name with an animation name.
    /// </summary>
    private class CAnimationUI
    {
        public string m_strName;
        public string m_strAnimation;

        public CAnimationUI(string name, string animation)
        {
            this.m_strName = name;
            this.m_strAnimation = animation;
        }
    }

    #endregion

    #region alpha fade

    /// <summary>
    /// Record for a timed alpha fade on one component. It holds a start and end time, a direction
    /// flag and two further flags.
    /// </summary>
    private class CFadeUI
    {
        public Component m_t;
        public float m_fade_start_time;
        public float m_fade_end_time;
        public bool m_fade_in;
        public bool m_ignore_impact;
        public bool m_children;
    }

    #endregion

    #region impact 효과

    /// <summary>
    /// Record for a timed scale impact on one component. m_original_scale starts at Vector3.zero
    /// until it is assigned.
    /// </summary>
    private class CImpactUI
    {
        public Component m_t;
        public float m_impact_start_time;
        public float m_impact_end_time;
        public float m_impact_scale;
        public int m_impact_step;
        public bool m_ignore_impact;
        public Vector3 m_original_scale = Vector3.zero;
    }

    #endregion

    #region 이동 효과

    /// <summary>
    /// Record for a timed move. The anchor position defaults to E_MID_CENTER, and both vectors
    /// start at Vector3.zero.
    /// </summary>
    private class CMovingUI
    {
        public Component m_t;
        public float m_moving_start_time;
        public float m_moving_end_time;

        public E_MOVING_UI_POSITION m_moving_position = E_MOVING_UI_POSITION.E_MID_CENTER;
        public float m_moving_px;

        public bool m_moving_back_position;
        public bool m_ignore_impact;

        public Vector3 m_original_position = Vector3.zero;
        public Vector3 m_position_px = Vector3.zero;
    }

    #endregion

    #region 회전 효과

    /// <summary>
    /// Record for a timed rotation, with a flag and a byte value for each axis. m_original_angle
    /// starts at Vector3.zero.
    /// </summary>
    private class CRotatingUI
    {
        public Component m_t;
        public float m_rotating_start_time;
        public float m_rotating_end_time;

        public bool m_rotating_forward;
        public bool m_rotating_to_x;
        public bool m_rotating_to_y;
        public bool m_rotating_to_z;

        public byte m_rotating_tx;
        public byte m_rotating_ty;
        public byte m_rotating_tz;

        public bool m_ignore_impact;
        public Vector3 m_original_angle = Vector3.zero;
    }

    #endregion

    #region UISpriteFillAmount 조정 효과

    /// <summary>
    /// Record for animating a UISprite fill amount from m_fill_from to m_fill_to over a time
    /// window.
    /// </summary>
    private class CUISpriteFillAmount
    {
        public UISprite m_t;
        public float m_fill_start_time;
        public float m_fill_end_time;
        public float m_fill_from;
        public float m_fill_to;
    }

    #endregion

    #region 활성 효과

    /// <summary>
    /// Record for switching a named UI object on or off at a given time, with a flag covering every
    /// container.
    /// </summary>
    private class CActiveUI
    {
        public string m_strName;
        public float m_fActiveTime;
        public bool m_bActive;
        public bool m_bAllContainer;
    }

    #endregion

    #region 상점 가챠 이펙트 리스트

    /// <summary>
    /// Pairs an item with its index. m_bExist starts false and changes only through SetExist.
    /// </summary>
    public class cShopGachaItem
    {
        public bool m_bExist;
        public int m_iIndex;
        public CItem m_Item;

        public cShopGachaItem(CItem item, int index)
        {
            this.m_bExist = false;
            this.m_iIndex = index;
            this.m_Item = item;
        }

        public void SetExist(bool exist)
        {
            this.m_bExist = exist;
        }
    }

    #endregion
}
