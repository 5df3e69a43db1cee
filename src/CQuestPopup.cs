/*
 * Shows the quest popup through a single persistent component: Init closes the open popups, stores
 * the CUI it is given and builds the quest window, whose tabs choose which quest section the list
 * shows. The InitScroll coroutine builds the list from the quest control's data for the chosen
 * section. It creates or reuses one numbered quest_item row per quest and shows each row as
 * cleared, claimable or in progress. EH_btn_reward sends a claimed quest's index to the game
 * server, and ShowQuestRewardPopup opens a reward dialog for a quest index and then refreshes the
 * list. Every element is reached by name through m_UI, so Init must run before any other entry
 * point, and row names must carry their list position as a suffix.
 */
using GameServer;
using NetworkLibrary;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on a GameObject that survives scene loads, so its fields keep their values between
/// openings of the popup.
/// </summary>
public class CQuestPopup : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; every other method dereferences it, so calling them before Init throws a
    /// null reference exception.
    /// </summary>
    protected CUI m_UI;

    /// <summary>
    /// Section the list shows. It starts at basic and only EH_btn_QuestSection changes it, so the
    /// last chosen section is kept when Init builds the popup again.
    /// </summary>
    private E_QUEST_SECTION m_eQuestSection = E_QUEST_SECTION.quest_basic;

    private static CQuestPopup s_instance;

    /// <summary>
    /// Number of rows the last InitScroll built; a later InitScroll with bRemove set deletes that
    /// many rows before building the new section. Zero means no count has been recorded yet.
    /// </summary>
    private int m_nOldCount = 0;

    private List<string> TAB_LIST = new List<string>();


    private void Awake()
    {
        // Keeps this component alive across scene loads, so the singleton, the chosen section and
        // the row count persist.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Lazy singleton: returns the cached component, or else the first CQuestPopup found in the
    /// loaded scenes, or else a new GameObject with a fresh one. AddComponent runs Awake at once,
    /// so a created instance is also marked to survive scene loads.
    /// </summary>
    public static CQuestPopup Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(CQuestPopup)) as CQuestPopup;
                if (s_instance == null)
                {
                    GameObject go = new GameObject("CQuestPopup");
                    s_instance = go.AddComponent<CQuestPopup>();
                }
            }
            return s_instance;
        }
    }

    // Use this for initialization
    private void Start()
    {
        TAB_LIST.Add("basic");
        TAB_LIST.Add("daily");
        TAB_LIST.Add("event");
    }

    /// <summary>
    /// Wired by name to the close button in BuildQuestPopup, so renaming this method breaks that
    /// button.
    /// </summary>
    private void RemovePopupUI()
    {
        m_UI.RemovePopupUI();
    }

    /// <summary>
    /// Wired by name to Btt_Rewards; the name passed includes the (Clone) suffix that Unity's
    /// Instantiate gives copies of the reward prefab.
    /// </summary>
    private void RemovePopupUI_RewardOKPopup()
    {
        m_UI.RemovePopupUI("popup_set_ok_item_reward(Clone)");
    }

    /// <summary>
    /// Stores a_UI before building, since BuildQuestPopup and everything after it work through
    /// m_UI.
    /// </summary>
    public void Init(CUI a_UI)
    {
        //팝업 갯수만큼 다 삭제
        int nCount = a_UI.PopupUICount();
        // The count is read once before the loop, so removing popups does not change how many
        // removals are made.
        for (int i = 0; i < nCount; i++)
        {
            a_UI.RemovePopupUI();
        }

        m_UI = a_UI;

        BuildQuestPopup();
    }

    /// <summary>
    /// 퀘스트 팝업 창을 그린다.
    /// </summary>
    private void BuildQuestPopup()
    {
        // The prefab is loaded up front but copied only when no popup_quest copy is registered.
        UnityEngine.GameObject questPopup = (UnityEngine.GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_quest");
        UnityEngine.GameObject newPopup = null;

        // Drops any copy registered from an earlier opening before the lookup below; (Clone) is
        // the suffix Unity adds to instantiated copies.
        m_UI.RemoveDynamicUI("popup_quest(Clone)");
        if (m_UI.GetUI("popup_quest(Clone)") == null)
        {
            newPopup = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(questPopup);
            m_UI.AddDynamicUI(newPopup.transform, "Anchor", string.Empty);
        }

        // Registers the quest window as a popup, the kind the next Init counts and removes.
        m_UI.AddPopupUI("popup_quest(Clone)");
        m_UI.EditButtonLinkScript("Btt_quest_close", this, UIButtonMessage.Trigger.OnClick);
        m_UI.EditButtonLinkFunction("Btt_quest_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        m_UI.ActiveUI("empty_text_quest", false);

        m_UI.EditButtonLinkScript("Btt_tab_0", this, UIButtonMessage.Trigger.OnClick);
        // The basic tab is always wired; its click data is the section value that
        // EH_btn_QuestSection reads back.
        m_UI.SetUIData("Btt_tab_0", E_QUEST_SECTION.quest_basic, UIButtonMessage.Trigger.OnClick);

        CQuestControl cQC = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
        // The daily and event tabs are wired only when their section has at least one quest; an
        // empty section hides its tab instead.
        List<CQuestProcess> cQProcessList = cQC.GetQuestSection(E_QUEST_SECTION.quest_daily);
        if (cQProcessList.Count > 0)
        {
            m_UI.EditButtonLinkScript("Btt_tab_1", this, UIButtonMessage.Trigger.OnClick);
            m_UI.SetUIData("Btt_tab_1", E_QUEST_SECTION.quest_daily, UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            m_UI.ActiveUI("Btt_tab_1", false);
        }

        cQProcessList = cQC.GetQuestSection(E_QUEST_SECTION.quest_event);
        if (cQProcessList.Count > 0)
        {
            m_UI.EditButtonLinkScript("Btt_tab_2", this, UIButtonMessage.Trigger.OnClick);
            m_UI.SetUIData("Btt_tab_2", E_QUEST_SECTION.quest_event, UIButtonMessage.Trigger.OnClick);
        }
        else
        {
            m_UI.ActiveUI("Btt_tab_2", false);
        }

        // Highlights the current section's tab, then builds the list with bRemove set so rows left
        // from another section are deleted.
        SetQuestSection();
        StartCoroutine(InitScroll(0.0f, true));
    }

    /// <summary>
    /// 퀘스트 지급 보상 팝업을 호출한다.
    /// </summary>
    /// <param name="nIndex"></param>
    public void ShowQuestRewardPopup(int nIndex)
    {
        // The item control is needed only to look up costume rewards by key.
        CItemControl cIC = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CQuestControl cQC = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);

        // When nIndex is not a key of the quest process list, no dialog is built and only the list
        // refresh below runs.
        if (cQC.QuestProcessList.ContainsKey(nIndex))
        {
            UnityEngine.GameObject rewardPopup = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_item_reward"));
            m_UI.AddDynamicUI(rewardPopup.transform, "Anchor", string.Empty);
            m_UI.AddPopupUI("popup_set_ok_item_reward(Clone)");

            CQuestProcess cQProcess = cQC.QuestProcessList[nIndex];
            if (cQProcess.QuestRewardList.Count > 0)
            {
                // Every reward writes the same sprite and the same label, so with several rewards
                // the dialog ends up showing the last one in the list.
                for (int i = 0; i < cQProcess.QuestRewardList.Count; i++)
                {
                    string str = string.Empty;
                    switch (cQProcess.QuestRewardList[i].Reward)
                    {
                        case E_QUEST_REWARD.cash:
                            // Cash shows the raw number, while gold and point amounts pass through
                            // InsertComma first.
                            str = cQProcess.QuestRewardList[i].RewardAmount.ToString();
                            m_UI.EditUISprite("popup_image_gold", "image_odin");
                            break;
                        case E_QUEST_REWARD.gold:
                            str = m_UI.InsertComma(cQProcess.QuestRewardList[i].RewardAmount.ToString());
                            m_UI.EditUISprite("popup_image_gold", "image_gold");
                            break;
                        case E_QUEST_REWARD.point:
                            str = m_UI.InsertComma(cQProcess.QuestRewardList[i].RewardAmount.ToString());
                            m_UI.EditUISprite("popup_image_gold", "AP");
                            break;
                        case E_QUEST_REWARD.gacha_point:
                            str = "X " + cQProcess.QuestRewardList[i].RewardAmount;
                            m_UI.EditUISprite("popup_image_gold", "itempack_coin");
                            break;
                        case E_QUEST_REWARD.gacha_cash:
                            str = "X" + cQProcess.QuestRewardList[i].RewardAmount;
                            m_UI.EditUISprite("popup_image_gold", "itempack_cash");
                            break;
                        case E_QUEST_REWARD.costume_weapon:
                            // For costume rewards RewardAmount is an item key into the item
                            // control's table for that part. A match switches the sprite to that
                            // part's atlas and the item's resName. An unknown key leaves str empty
                            // and the sprite unchanged.
                            Dictionary<int, CItemInfo> dicWeaponPart = cIC.p_ddItemList[CItemInfo.e_Part.costume_weapon];
                            if (dicWeaponPart.ContainsKey(cQProcess.QuestRewardList[i].RewardAmount))
                            {
                                str = dicWeaponPart[cQProcess.QuestRewardList[i].RewardAmount].name;

                                UnityEngine.GameObject atlas_weapon = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/weapon_set", typeof(UnityEngine.GameObject));
                                UIAtlas weaponAtlas = (UIAtlas)atlas_weapon.GetComponent(typeof(UIAtlas));
                                m_UI.EditUISpriteAtlas("popup_image_gold", weaponAtlas);
                                m_UI.EditUISprite("popup_image_gold", dicWeaponPart[cQProcess.QuestRewardList[i].RewardAmount].resName);
                            }
                            break;
                        case E_QUEST_REWARD.costume_armor:
                            Dictionary<int, CItemInfo> dicArmorPart = cIC.p_ddItemList[CItemInfo.e_Part.costume_armor];
                            if (dicArmorPart.ContainsKey(cQProcess.QuestRewardList[i].RewardAmount))
                            {
                                str = dicArmorPart[cQProcess.QuestRewardList[i].RewardAmount].name;

                                UnityEngine.GameObject atlas_armor = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/armor_set", typeof(UnityEngine.GameObject));
                                UIAtlas armorAtlas = (UIAtlas)atlas_armor.GetComponent(typeof(UIAtlas));
                                m_UI.EditUISpriteAtlas("popup_image_gold", armorAtlas);
                                m_UI.EditUISprite("popup_image_gold", dicArmorPart[cQProcess.QuestRewardList[i].RewardAmount].resName);
                            }
                            break;
                        case E_QUEST_REWARD.life:
                            str = cQProcess.QuestRewardList[i].RewardAmount.ToString();
                            m_UI.EditUISprite("popup_image_gold", "image_arrow");
                            break;
                    }

                    m_UI.EditUILabelText("popup_txt_cost_num", str);
                }
            }

            // Wired even when the quest has no rewards, so the dialog can still be closed.
            m_UI.EditButtonLinkScript("Btt_Rewards", this, UIButtonMessage.Trigger.OnClick);
            m_UI.EditButtonLinkFunction("Btt_Rewards", "RemovePopupUI_RewardOKPopup", UIButtonMessage.Trigger.OnClick);
        }

        //ScrollView 카운트 1로 가장 처음 인덱스를 보여준다
        StartCoroutine(InitScroll(0.0f, false));
    }

    /// <summary>
    /// 스케롤 뷰를 초기화 한다.
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="bRemove"></param>
    /// <returns></returns>
    private IEnumerator InitScroll(float waitTime, bool bRemove = false)
    {
        // Even at zero wait, the yield means the rest of the body runs after StartCoroutine has
        // returned to its caller.
        yield return new WaitForSeconds(waitTime);

        UnityEngine.GameObject questItem = (UnityEngine.GameObject)ResourceSwitcher.Load("Prefabs/UI/quest_item");
        UnityEngine.GameObject newItem = null;

        CItemControl cIC = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CQuestControl cQC = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
        // Rows are built for whatever section m_eQuestSection holds when the coroutine resumes.
        List<CQuestProcess> cQProcessList = cQC.GetQuestSection(m_eQuestSection);

        #region Mark
        // Each tab's mark follows IsRewardExistSection for its own section, whichever tab is
        // shown.
        m_UI.ActiveUI("mark_tab_0", cQC.IsRewardExistSection(E_QUEST_SECTION.quest_basic));
        m_UI.ActiveUI("mark_tab_1", cQC.IsRewardExistSection(E_QUEST_SECTION.quest_daily));
        m_UI.ActiveUI("mark_tab_2", cQC.IsRewardExistSection(E_QUEST_SECTION.quest_event));
        #endregion

        if (bRemove)
        {
            // With no recorded count, the current section's length is used as the number of rows
            // to remove.
            if (m_nOldCount == 0)
            {
                m_nOldCount = cQProcessList.Count;
            }

            // Switching from a section of 5 quests to one of 2 removes rows 0 to 4 here, and the
            // loop below then creates rows 0 and 1 fresh.
            for (int nRemoveIndex = 0; nRemoveIndex < m_nOldCount; nRemoveIndex++)
            {
                m_UI.RemoveDynamicUI("quest_item(Clone)" + nRemoveIndex);
            }
        }

        int nListIndex;

        for (nListIndex = 0; nListIndex < cQProcessList.Count; nListIndex++)
        {
            // Without bRemove, a row already registered at this index is reused and only its
            // contents are rewritten. The index string passed to AddDynamicUI matches the suffix
            // that every lookup below appends, e.g. txt_quest_name3 for row 3.
            if (m_UI.GetUI("quest_item(Clone)" + nListIndex) == null)
            {
                newItem = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(questItem);
                m_UI.AddDynamicUI(newItem.transform, "quest_list_grid", nListIndex.ToString());
            }

            m_UI.EditUILabelText("txt_quest_name" + nListIndex, null, cQProcessList[nListIndex].Name);
            m_UI.EditUILabelText("txt_quest_explain" + nListIndex, null, cQProcessList[nListIndex].Info);

            // The result is treated as a completion fraction: 1.0 or more counts as finished, it
            // is multiplied by 100 for the percent label, and it is used directly as the slider
            // value.
            float fClearNum = CDefine.CalPercent(cQProcessList[nListIndex].CompleteNum, cQProcessList[nListIndex].ProgressNow);
                      
            // A quest flagged EliminateQuest shows as cleared with its reward block hidden,
            // whatever its progress.
            if(cQProcessList[nListIndex].EliminateQuest == true)
            {
                m_UI.ActiveUI("process" + nListIndex, false);
                m_UI.ActiveUI("Btt_quest_reward" + nListIndex, false);
                m_UI.ActiveUI("clear" + nListIndex, true);
                m_UI.ActiveUI("Background_questitem_complete" + nListIndex, true);
                m_UI.ActiveUI("reward" + nListIndex, false);
            }
            else if (fClearNum >= 1.0f)
            {                
                // Finished but unclaimed: the reward button is shown, linked to EH_btn_reward, and
                // given the quest's Index as its click data.
                m_UI.ActiveUI("process" + nListIndex, false);
                m_UI.ActiveUI("Btt_quest_reward" + nListIndex, true);
                m_UI.ActiveUI("clear" + nListIndex, false);
                m_UI.ActiveUI("Background_questitem_complete" + nListIndex, false);
                m_UI.EditButtonLinkScript("Btt_quest_reward" + nListIndex, this, UIButtonMessage.Trigger.OnClick);
                m_UI.EditButtonLinkFunction("Btt_quest_reward" + nListIndex, "EH_btn_reward", UIButtonMessage.Trigger.OnClick);
                m_UI.SetUIData("Btt_quest_reward" + nListIndex, cQProcessList[nListIndex].Index, UIButtonMessage.Trigger.OnClick);
            }
            else
            {
                // In progress: with 3 done of 4 needed the count label reads "3 / 4", next to a
                // percentage floored to two decimals and a filled bar.
                m_UI.ActiveUI("process" + nListIndex, true);
                m_UI.ActiveUI("Btt_quest_reward" + nListIndex, false);
                m_UI.ActiveUI("clear" + nListIndex, false);
                m_UI.ActiveUI("Background_questitem_complete" + nListIndex, false);
                
                m_UI.EditUILabelText("txt_clear_num" + nListIndex, cQProcessList[nListIndex].ProgressNow + " / " + cQProcessList[nListIndex].CompleteNum);
                m_UI.EditUILabelText("txt_clear_per" + nListIndex, CDefine.FloorPoint(fClearNum * 100.0f, 2) + " % Complete");
                                
                // Searches every component under the bar, inactive ones included, and sets only
                // those whose exact runtime type is UISlider; a subclass would fail the GetType
                // comparison.
                Component[] cUISlider = m_UI.GetUI("uisprite_clear_bar" + nListIndex).GetComponentsInChildren(typeof(Component), true);
                for (int i = 0; i < cUISlider.Length; i++)
                {
                    System.Type cTypeCheck = cUISlider[i].GetType();
                    if(cTypeCheck == typeof(UISlider))
                    {
                        UISlider cTSlider = (UISlider)cUISlider[i];
                        cTSlider.value = fClearNum;
                    }
                }
            }

            //보상 아이템 표시
            if (cQProcessList[nListIndex].QuestRewardList.Count > 0)
            {
                string str = string.Empty;
                string strRewardCount = string.Empty;

                // The row shows only the last entry of QuestRewardList. Its kind picks the
                // caption, the amount text and a sprite from the item_set atlas.
                switch (cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].Reward)
                {
                    case E_QUEST_REWARD.cash:
                        str = "Reward:Odin";
                        strRewardCount = cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount.ToString();

                        UnityEngine.GameObject atlas_item = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlas = (UIAtlas)atlas_item.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlas);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "image_odin_S");
                        break;
                    case E_QUEST_REWARD.gold:
                        str = "Reward:Gold";
                        strRewardCount = m_UI.InsertComma(cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount.ToString());

                        UnityEngine.GameObject atlas_item_gold = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlasGold = (UIAtlas)atlas_item_gold.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlasGold);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "image_gold_s");
                        break;
                    case E_QUEST_REWARD.point:
                        str = "Reward:Honor";
                        strRewardCount = m_UI.InsertComma(cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount.ToString());

                        UnityEngine.GameObject atlas_item_point = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlasPoint = (UIAtlas)atlas_item_point.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlasPoint);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "AP");
                        // Some reward kinds also set a fixed local scale on the picture; kinds
                        // without one keep whatever scale the row already had.
                        m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(36.5f, 50.0f));
                        break;
                    case E_QUEST_REWARD.gacha_point:
                        str = "Reward:Gacha";
                        strRewardCount = "X " + cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount;

                        UnityEngine.GameObject atlas_item_gacha = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlasGacha = (UIAtlas)atlas_item_gacha.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlasGacha);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "itempack_coin");
                        m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(36.5f, 46.0f));
                        break;
                    case E_QUEST_REWARD.gacha_cash:
                        str = "Reward:Gacha";
                        strRewardCount = "X " + cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount;

                        UnityEngine.GameObject atlas_item_ = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlas_ = (UIAtlas)atlas_item_.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlas_);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "itempack_cash");
                        m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(36.5f, 46.0f));
                        break;
                    case E_QUEST_REWARD.costume_weapon:
                        str = "Reward:Weapon";
                        // For costume rewards RewardAmount is the item key. If the key is missing,
                        // the caption is still set, but the amount text is written empty and the
                        // picture is left unchanged.
                        Dictionary<int, CItemInfo> dicWeaponPart = cIC.p_ddItemList[CItemInfo.e_Part.costume_weapon];
                        if (dicWeaponPart.ContainsKey(cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount))
                        {
                            strRewardCount = dicWeaponPart[cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount].name;

                            UnityEngine.GameObject atlas_item_costume_weapon = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                            UIAtlas itemAtlas_costume_weapon = (UIAtlas)atlas_item_costume_weapon.GetComponent(typeof(UIAtlas));
                            m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlas_costume_weapon);
                            m_UI.EditUISprite("image_reward_pic" + nListIndex, dicWeaponPart[cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount].resName);
                            m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(50.0f, 50.0f));
                        }
                        break;
                    case E_QUEST_REWARD.costume_armor:
                        str = "Reward:Armor";
                        Dictionary<int, CItemInfo> dicArmorPart = cIC.p_ddItemList[CItemInfo.e_Part.costume_armor];
                        if (dicArmorPart.ContainsKey(cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount))
                        {
                            strRewardCount = dicArmorPart[cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount].name;

                            UnityEngine.GameObject atlas_item_costume_armor = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                            UIAtlas itemAtlas_costume_armor = (UIAtlas)atlas_item_costume_armor.GetComponent(typeof(UIAtlas));
                            m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlas_costume_armor);
                            m_UI.EditUISprite("image_reward_pic" + nListIndex, dicArmorPart[cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount].resName);
                            m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(50.0f, 50.0f));
                        }
                        break;
                    case E_QUEST_REWARD.life:
                        str = "Reward:Life";
                        strRewardCount = cQProcessList[nListIndex].QuestRewardList[cQProcessList[nListIndex].QuestRewardList.Count - 1].RewardAmount.ToString();

                        UnityEngine.GameObject atlas_item_life = (UnityEngine.GameObject)ResourceSwitcher.Load("Atlas/item_set", typeof(UnityEngine.GameObject));
                        UIAtlas itemAtlas_life = (UIAtlas)atlas_item_life.GetComponent(typeof(UIAtlas));
                        m_UI.EditUISpriteAtlas("image_reward_pic" + nListIndex, itemAtlas_life);
                        m_UI.EditUISprite("image_reward_pic" + nListIndex, "image_arrow_s");
                        m_UI.SetLocalScale("image_reward_pic" + nListIndex, new Vector3(42.0f, 45.0f));
                        break;
                }

                if (cQProcessList[nListIndex].QuestRewardList.Count > 1)
                {
                    // Extra rewards are counted onto the caption with no space before the number,
                    // so three rewards ending in gold read "Reward:Gold and2".
                    str += " and" + (cQProcessList[nListIndex].QuestRewardList.Count - 1);
                }

                m_UI.EditUILabelText("txt_reward_name" + nListIndex, str);
                m_UI.EditUILabelText("txt_reward_num" + nListIndex, strRewardCount);

                ((UISprite)m_UI.GetUI("image_reward_pic" + nListIndex)).type = UISprite.Type.Simple;
                ((UISprite)m_UI.GetUI("image_reward_pic" + nListIndex)).MakePixelPerfect();
            }
            else
            {
                // A quest with no rewards hides its whole reward block.
                m_UI.ActiveUI("reward" + nListIndex, false);
            }
        }

        int nNew = cQC.QuestClearCount();
        // Whether the new_quest indicator shows depends only on QuestClearCount being above zero.
        m_UI.ActiveUI("new_quest", nNew > 0 ? true : false);
        // Recorded after the rows are built, so the next rebuild with bRemove knows how many rows
        // to delete.
        m_nOldCount = cQProcessList.Count;
        // Rows may have been added or removed, so the grid is repositioned at once and the panel
        // is clamped back within bounds.
        m_UI.SetUIGridRepositionNow("quest_list_grid");
        StartCoroutine(m_UI.UIDraggablePanelRestrictWithinBoundsForce("quest_list_Panel", 0.0f));
    }

    #region EventHandler
    /// <summary>
    /// 퀘스트 보상받기 버튼 이벤트 핸들러
    /// </summary>
    /// <param name="obj"></param>
    private void EH_btn_reward(object obj)
    {        
        // Reads the click data that InitScroll gave this row's reward button, keyed by the
        // button's GameObject name; a button without data is ignored.
        if(m_UI.GetUIData(((UnityEngine.GameObject)obj).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int nIndex = (int)m_UI.GetUIData(((UnityEngine.GameObject)obj).name, UIButtonMessage.Trigger.OnClick);             
        CGameClient cGameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        // Sends the quest index to the game server; this handler does not wait for or process the
        // reply.
        cGameClient.SendC_GS_QUEST_REWARD(nIndex);
        // Shows a waiting popup on m_UI and starts WaitForCloseEmpty on another component by
        // method name, so that name must match a coroutine on that component.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", m_UI);
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        cFileControl.m_clsNGUIControlItem.StartCoroutine("WaitForCloseEmpty", 10);
        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_UI, obj);
    }

    /// <summary>
    /// 퀘스트 섹션탭 이벤트 핸들러
    /// </summary>
    /// <param name="a"></param>
    private void EH_btn_QuestSection(object a)
    {
        if (m_UI.GetUIData(((UnityEngine.GameObject)a).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        // The stored value is the section that BuildQuestPopup passed to SetUIData, cast back
        // through int to the enum.
        E_QUEST_SECTION e = (E_QUEST_SECTION)(int)m_UI.GetUIData(((UnityEngine.GameObject)a).name, UIButtonMessage.Trigger.OnClick);
        // Clicking the tab already shown returns early, so the list is not rebuilt.
        if (m_eQuestSection == e)
        {
            return;
        }

        m_eQuestSection = e;

        // The highlight is set first, then the list is rebuilt with bRemove so rows of the old
        // section are deleted.
        SetQuestSection();
        StartCoroutine(InitScroll(0.0f, true));
    }

    /// <summary>
    /// 퀘스트 탭 버튼 선택 스프라이트 갱신
    /// </summary>
    private void SetQuestSection()
    {
        // For each of the three known sections exactly one select_tab is turned on; any other
        // value leaves the highlights as they were.
        if (m_eQuestSection == E_QUEST_SECTION.quest_basic)
        {
            m_UI.ActiveUI("select_tab_0", true);
            m_UI.ActiveUI("select_tab_1", false);
            m_UI.ActiveUI("select_tab_2", false);
        }
        else if (m_eQuestSection == E_QUEST_SECTION.quest_daily)
        {
            m_UI.ActiveUI("select_tab_0", false);
            m_UI.ActiveUI("select_tab_1", true);
            m_UI.ActiveUI("select_tab_2", false);
        }
        else if (m_eQuestSection == E_QUEST_SECTION.quest_event)
        {
            m_UI.ActiveUI("select_tab_0", false);
            m_UI.ActiveUI("select_tab_1", false);
            m_UI.ActiveUI("select_tab_2", true);
        }
    }
    #endregion
}
