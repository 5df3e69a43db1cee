/*
 * Holds the CUI enums for screen positions and UI component kinds, plus the coroutine that starts
 * scene loads. LoadScene waits for the given delay and then ignores the request if the scene is
 * already current or queued, or if an earlier async load is still running. Otherwise it closes the
 * tutorial, records the scene as current, clears particles and forces a garbage collection. It
 * then starts the async load and passes it to CGlobalUI for the loading display.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//! 기존 UISystem 처리부
public partial class CUI : MonoBehaviour {
    /// <summary>
    /// The nine grid positions are numbered row by row as row * 3 + column, so E_MID_RIGHT is 1 * 3
    /// + 2 = 5; E_TARGET lies outside the grid.
    /// </summary>
    public enum E_MOVING_UI_POSITION : int {
        E_TOP_LEFT = 0,
        E_TOP_CENTER = 1,
        E_TOP_RIGHT = 2,
        E_MID_LEFT = 3,
        E_MID_CENTER = 4,
        E_MID_RIGHT = 5,
        E_BOT_LEFT = 6,
        E_BOT_CENTER = 7,
        E_BOT_RIGHT = 8,
        E_TARGET = 9,
    }

    public enum E_UI_TYPE : int
    {
        E_UINone = 0,
        E_UIActionBtn = 1,
        E_UIBtnChangePanel = 2,
        E_UIBtnWWW = 3,
        E_EZUIButton = 4,
        E_EZUIButton3D = 5,
        E_UIListButton = 6,
        E_UIListItem = 7,
        E_UIListItemContainer = 8,
        E_EZUIPanelTab = 9,
        E_UIProgressBar = 10,
        E_UIRadioBtn = 11,
        E_UIRadioBtn3D = 12,
        E_UIScrollList = 13,
        E_EZUISlider = 14,
        E_UIStateToggleBtn = 15,
        E_UIStateToggleBtn3D = 16,
        E_UITextField = 17,
        E_UIVirtualScreen = 18,
        E_UIBistateInteractivePanel = 19,
        E_UIInteractivePanel = 20,
        E_EZUIPanel = 21,
        E_PackedSprite = 22,
        E_SimpleSprite = 23,
        E_Sprite = 24,
        E_SpriteText = 25,
    }

    //! 씬이동을 관리하는 CUI내부 클래스
    public IEnumerator LoadScene(string a_scene, float delay)
    {
        yield return new WaitForSeconds(delay);

        // A scene that is already current or already queued as next is never loaded again by this
        // call.
        if (next_scene != a_scene && cur_scene != a_scene)
        {
            // A request made while a load is still in flight is dropped, not queued.
            if (null != m_asyncOperation && false == m_asyncOperation.isDone)
            {
                yield break;
            }

            CTutorialControl cTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
            cTutorialControl.CloseTutorial(this);

            // cur_scene is set before the load finishes, so a repeated call for the same scene
            // stops at the check above.
            cur_scene = a_scene;
            ClearParticle();

            System.GC.Collect();

            ResourceSwitcher.CheckSceneInvalid(a_scene);
            m_asyncOperation = Application.LoadLevelAsync(a_scene);

            CSingleton<CGlobalUI>.Instance.LoadingNumber(this);
            CSingleton<CGlobalUI>.Instance.next_scene_name = this.next_scene;

            CMapControl cMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
            if (cMapControl.IsMultiPlayScene(a_scene) && CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork())
            {
                // With activation off, the loaded scene stays inactive until allowSceneActivation
                // is set back to true on m_asyncOperation.
                m_asyncOperation.allowSceneActivation = false;
            }
            else
            {
                // Only non-networked loads create a random seed here.
                CSingleton<CRandomTable>.Instance.CreateSeed();
            }
        }
    }
}
