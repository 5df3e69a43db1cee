/*
 * Delayed CUI coroutines that fill, check and close popup UI. They cover the consumable-item list
 * and its cost totals, timed popup removal, the multi-gacha result popup and screenshot sharing.
 * Elements are found by string names built from a base name, an optional "_pvp" suffix and an item
 * key or slot number. As a result, one prefab serves both the normal and the PvP consume lists.
 * InitConsumeItemScroll stores each item key on its checkbox, and WaitTime reads that key back to
 * rebuild the checkbox name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

//! 기존 UISystem 처리부
public partial class CUI : MonoBehaviour
{
    /// <summary>
    /// The gold and cash totals are reset to 0 at once, and the item rows are rebuilt only after
    /// the delay.
    /// </summary>
    protected IEnumerator InitConsumeItemScroll(float delay, string ext)
    {
        EditUILabelText("consume_set_txt_consume_gold_num" + ext, InsertComma((0).ToString()));
        EditUILabelText("consume_set_txt_consume_cash_num" + ext, InsertComma((0).ToString()));

        yield return new WaitForSeconds(delay);
        CItemControl itmeControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        GameObject _objPrefab = (GameObject)ResourceSwitcher.Load("Prefabs/UI/consume_item_element");
        GameObject go = null;
        CItemInfo itemInfo = null;
        Dictionary<int, CItemInfo> listItem = itmeControl.p_ddItemList[CItemInfo.e_Part.consume];

        // Rows registered under any current consume key are removed first, so the rebuild starts
        // from the item table as it is now.
        foreach (var k in listItem.Keys)
        {
            RemoveDynamicUI("consume_item_element(Clone)" + ext + k);
        }

        foreach (int number in listItem.Keys)
        {
            itemInfo = listItem[number];
            // A null entry gets no row.
            if (itemInfo == null) continue;

            if (GetUI("consume_item_element(Clone)" + ext + number.ToString()) == null)
            {
                go = (GameObject)GameObject.Instantiate(_objPrefab);
                go.name += ext;
                AddDynamicUI(go.transform, "consume_set_list_grid" + ext, ext + number.ToString());
            }

            // Only one cost is shown, chosen in the order gold, cash, AP. With iGold 0 and iCash
            // 50, the row shows image_odin and "50". An item with all three at zero gets no cost
            // icon or cost text.
            if (itemInfo.iGold != 0)
            {
                EditUISprite("consume_set_image_gold" + ext + number.ToString(), "image_gold");
                EditUILabelText("consume_set_txt_consume_cost" + ext + number.ToString(), itemInfo.iGold.ToString());
            }
            else if (itemInfo.iCash != 0)
            {
                EditUISprite("consume_set_image_gold" + ext + number.ToString(), "image_odin");
                EditUILabelText("consume_set_txt_consume_cost" + ext + number.ToString(), itemInfo.iCash.ToString());
            }
            else if (itemInfo.m_APpoint != 0)
            {
                EditUISprite("consume_set_image_gold" + ext + number.ToString(), "AP");
                // The AP sprite is forced to 25 by 25.
                EditScale("consume_set_image_gold" + ext + number.ToString(), new Vector3(25, 25));
                EditUILabelText("consume_set_txt_consume_cost" + ext + number.ToString(), itemInfo.m_APpoint.ToString());
            }

            EditUILabelText("consume_set_txt_consume_name" + ext + number.ToString(), null, itemInfo.name);
            EditUISprite("consume_set_image_item" + ext + number.ToString(), itemInfo.resName);
            EditUILabelText("consume_set_txt_consume_coment" + ext + number.ToString(), null, itemInfo.desc);
            EditButtonLinkScript("consume_set_item_Checkbox" + ext + number.ToString(), this);
            EditButtonLinkFunction("consume_set_item_Checkbox" + ext + number.ToString(), "EH_btn_item_Checkbox");
            // The item key stored here is what WaitTime reads back from the clicked checkbox.
            SetUIData("consume_set_item_Checkbox" + ext + number.ToString(), number);
        }

        SetUIGridRepositionNow("consume_set_list_grid" + ext);
    }

    /// <summary>
    /// After the delay, CalcMoney totals the selected items for the list picked by ext. Each total
    /// is checked against the user's holdings in the order gold, cash, honor. The first shortfall
    /// undoes the click.
    /// </summary>
    IEnumerator WaitTime(float delay, object obj)
    {
        yield return new WaitForSeconds(delay);

        string ext = string.Empty;
        // A clicked object whose name contains "_pvp" selects the PvP list's element names.
        if (obj != null && ((GameObject)obj).name.Contains("_pvp"))
        {
            ext = "_pvp";
        }

        List<int> itemList = new List<int>();

        int cnt = 0;
        int price = 0;
        int honer = 0;

        this.CalcMoney(ref cnt, ref price, ref honer, ref itemList, ext);

        // cnt is compared with Gold. With cnt 300 and Gold 200, the checkbox is toggled back and
        // the gold popup opens.
        if (cnt > 0 && CSingleton<CClient>.Instance.GameUser.User_Info.Gold < cnt)
        {
            if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
            {
                // The stored item key rebuilds the checkbox name, and flipping its state reverses
                // the click that caused the shortfall.
                string strBtn = "consume_set_item_Checkbox" + ext + (int)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
                SetUICheckbox(strBtn, !GetUICheckbox(strBtn));
            }

            this.OpenNeedGoldPopup();
        }
        else if (price > 0 && CSingleton<CClient>.Instance.GameUser.User_Info.Cash < price)
        {
            if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
            {
                string strBtn = "consume_set_item_Checkbox" + ext + (int)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
                SetUICheckbox(strBtn, !GetUICheckbox(strBtn));
            }
            this.OpenNeedCashPopup();
        }

        else if (honer > 0 && CSingleton<CClient>.Instance.GameUser.User_Info.HONOR < honer)
        {
            // A honor shortfall only reverts the checkbox and opens no popup.
            if (GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null)
            {
                string strBtn = "consume_set_item_Checkbox" + ext + (int)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
                SetUICheckbox(strBtn, !GetUICheckbox(strBtn));
            }
        }
        else
        {
            // Totals are written only when every selected currency is affordable.
            EditUILabelText("consume_set_txt_consume_gold_num" + ext, InsertComma(cnt.ToString()));
            EditUILabelText("consume_set_txt_consume_cash_num" + ext, InsertComma(price.ToString()));
            EditUILabelText("consume_set_txt_consume_honer_num" + ext, InsertComma(honer.ToString()));
        }
    }

    /// <summary>
    /// After waitingTime seconds the label shows the time left out of 20 seconds: a wait of 5 gives
    /// 15. A wait over 20 removes the join popup, but the label is still written.
    /// </summary>
    IEnumerator JoinTimeChecker(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        if (20f - waitingTime < 0f)
        {
            RemovePopupUI("popup_PvE_join");
        }

        EditUILabelText("txt_PvE_join_time", "수락 대기 시간 : " + CDefine.FloorPoint(20f - waitingTime, 0f) + "초");
    }
    IEnumerator OnEquipmentUpgradePopupTimeDelay(float a_popupCloseDelayTime)
    {
        yield return new WaitForSeconds(a_popupCloseDelayTime);

        // The popup is removed by its clone name after the delay.
        RemovePopupUI("popup_equipment_levelup(Clone)");
    }

    IEnumerator OnEquipmentRemakePopupTimeDelay(float a_popupCloseDelayTime)
    {
        yield return new WaitForSeconds(a_popupCloseDelayTime);

        // Same timing as the upgrade popup, but it closes the fail variant.
        RemovePopupUI("popup_equipment_levelup_fail(Clone)");
    }
    //! 일정시간 뒤 팝업 닫기
    IEnumerator ClosePopup_Delay(float delay, string name)
    {
        // delay
        yield return new WaitForSeconds(delay);
        RemovePopupUI(name);
    }

    //! 일정시간 뒤 팝업 닫기
    IEnumerator DisablePopup_Delay(float delay, string name, bool active)
    {
        // delay
        yield return new WaitForSeconds(delay);
        // The popup is not closed here; its active state is set to the given flag.
        ActiveUI(name, active, true);
    }

    //! 드래그 패널 UI수정(리스트 아이템 표시)
    //! 해당 UI를 배치한 Panel
    public IEnumerator ResetUIDraggablePanel(float delay, string UIName)
    {
        yield return new WaitForSeconds(delay);

        if (false == SetUIDraggablePanel(UIName))
        {
            yield return null;
        }

        // Pulls the selected draggable panel's content back inside its bounds.
        m_pUIDraggablePanel.RestrictWithinBoundsForce();
    }

    IEnumerator TextLoopDestroyObject(float delay, GameObject Temp)
    {
        yield return new WaitForSeconds(delay);
        // The given object is destroyed after the delay.
        DestroyObject(Temp);
        yield break;
    }

    IEnumerator ShowMultiGacha(float delay)
    {
        yield return new WaitForSeconds(delay);

        //기존 동적 UI 목록 뽀개보자
        RemovePopupUI("popup_gacha_multi_Panel");

        //신규 앵커에 복사후 설정
        GameObject uiObject = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_gacha_multi_Panel"));
        // The popup count, taken after the old popup is removed, becomes the name suffix of this
        // instance. With two popups open, the OK button is "multi_Btt_item_OK2".
        string rearrange = this.PopupUICount().ToString();
        AddDynamicUI(uiObject.transform, "Anchor", rearrange);
        AddPopupUI(uiObject.transform.name);



        //Ok 버튼 처리
        EditButtonLinkScript("multi_Btt_item_OK" + rearrange, this, UIButtonMessage.Trigger.OnClick);
        // OK passes to RemovePopupUI, so pressing it closes the popup.
        EditButtonLinkFunction("multi_Btt_item_OK" + rearrange, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        //복사용 버퍼 로딩
        uiObject = (GameObject)ResourceSwitcher.Load("Prefabs/UI/item_element_set03");

        //Anchor는 UI가 1개만 존재하는것으로 생각하고 작업함
        string item_set_number = string.Empty;
        for (int _iCardIndex = 0; _iCardIndex < m_lstGachaItem.Count; ++_iCardIndex)
        {
            // Slots are numbered from 1, so card index 0 fills position "1".
            item_set_number = (_iCardIndex + 1).ToString();
            //신규라면
            if (GetUI("item_element_set03(Clone)" + "multi_item_detail_position" + item_set_number) == null)
            {
                // A card element is created only when none exists yet, but SetItemSet refreshes
                // every card either way.
                GameObject go = (GameObject)GameObject.Instantiate(uiObject);

                AddDynamicUI(go.transform, "multi_item_detail_position" + item_set_number + rearrange, "multi_item_detail_position" + item_set_number);
            }
            //이미 존재한다면 뿌려주면서 복사는 안함.
            SetItemSet("multi_item_detail_position" + item_set_number, m_lstGachaItem[_iCardIndex].m_Item);

        }
    }

    public IEnumerator ShowShareImage(string path, CUnitControl.E_SHARE_REWARD_TYPE rewardType)
    {
        // 렌더링 완료 이전에 ReadPixels()를 호출하면, 등록된 Camera의 렌더링 대상인 RenderTexture의 
        // 픽셀은 읽지 않는다 ReadPixels ()에 의해 읽을 수 있는 것은, 
        // 프레임을 렌더링 완료된 Render Target의 픽셀 만을 읽을 수 있다
        yield return new WaitForEndOfFrame();

        int height = Screen.height;
        int width = Screen.width;
        // The texture is screen-sized RGB24 with no mipmaps, so it matches the region read below.
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();


        byte[] byte_png = texture.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture can be freed before the file is
        // written.
        GameObject.Destroy(texture);

        // Any existing file at path is deleted, then rewritten with the new screenshot.
        if (File.Exists(path))
            File.Delete(path);

        File.WriteAllBytes(path, byte_png);
        // The saved file path and reward type go to AccountManager for sharing.
        AccountManager.Instance.ShareImage(path, rewardType);

    }

    IEnumerator SharePopupDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);

        ActiveUI("Btt_facebook_connect", true, true);
        EditButtonLinkFunction("Btt_facebook_connect", "EH_btn_ShareImage_Facebook");
        EditButtonLinkScript("Btt_facebook_connect", this);
        // The label shows the tutorial-clear share reward, prefixed with "x".
        EditUILabelText("txt_facebook_request", "x" +
            (unitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_TUTORIALCLEAR)));

        int countLimit = 5;

        // The limit of 5 is stored as the share button's UI data.
        SetUIData("Btt_facebook_connect", countLimit);

        // 확인 버튼 활성화
        ActiveUI("popup_Btt_continue", true, true);
        // The continue button is enabled and linked after the share button, so both appear
        // together.
        EditButtonLinkFunction("popup_Btt_continue", "EH_btn_Continue");
        EditButtonLinkScript("popup_Btt_continue", this);
    }
}
