/*
 * Runs the loading screen while the next level loads. Awake marks the game as loading and resets
 * the client, and Start builds the panel, hint and background, then starts the scene load unless
 * resources come from asset bundles. In asset-bundle mode, Update first downloads the stage
 * bundle, restarts the download when it stalls, and starts the scene load once the file-stop flag
 * turns true. Update also shows the async load on the progress bar. In PVP matches, the server's
 * completion reply sets the opening turn and allows the scene to activate.
 */
using System;
using System.Linq;
using UnityEngine;
using NetworkLibrary.TCPPacket;
using PKS_PACKET = NetworkLibrary.Packet.PKS_PACKET;

public class CLoadingUI : CUI
{
    private UISlider progressBar;
    private bool sceneLoadStarted;
    private float lastProgress;
    private bool downloadStarted;
    /// <summary>
    /// Starting at -10 makes the first stall check run on the first frame, because -10 + 10 = 0 is
    /// already below Time.time.
    /// </summary>
    private float lastCheckTime = -10;
    private string lastDownloadName = string.Empty;
    /// <summary>
    /// Makes sure the completion packet reaches the PVP server only once per loading screen.
    /// </summary>
    private bool needSendCompleteLoading = true;

    private void Awake()
    {
        CDefine.s_LoadingTime = CDefine.s_Time;
        CSingleton<CState>.Instance.game_state = CState.GAME_STATE.GAME_STATE_LOADING;
        CSingleton<CClient>.Instance.Init();
        InitUI();
        CSingleton<CGlobalUI>.Instance.m_fLoadingStartTime = Time.time;
    }

    // Use this for initialization
    void Start()
    {
        CSingleton<CGlobalUI>.Instance.LoadingNumber(this);

        GameObject ui = Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel")) as GameObject;

        AddDynamicUI(ui.transform, "Anchor", string.Empty);

        progressBar = GetUI("Loading_set_Progress_Bar") as UISlider;
        progressBar.value = 0.0f;

        CLoadingControl loadingControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LOADING_CONTROL) as CLoadingControl;
        CSingleton<CGlobalUI>.Instance.m_strLoadingHint = loadingControl.GetLoadingText();
        CSingleton<CGlobalUI>.Instance.m_strLoadingTexPath = loadingControl.GetLoadingBG();

        Texture2D bgTexture = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.m_strLoadingTexPath, typeof(Texture2D)) as Texture2D;
        EditUITexture("Loading_set_bg", bgTexture);
        EditUILabelText("Loading_set_txt_hint", CSingleton<CGlobalUI>.Instance.m_strLoadingHint);
        CSingleton<CClient>.Instance.GameUser.User_Info.GetMainPlayer().ClearHitCount();

        // In asset-bundle mode the load is started by Update once the download flag turns true.
        if (ResourceSwitcher.Mode != ResourceSwitcher.eMode.eAssetbundle)
            SetSceneLoad();
    }

    // Update is called once per frame
    void Update()
    {
        CSingleton<CClient>.Instance.Update();
        UpdateUI();

        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eAssetbundle)
        {
            // sceneLoadStarted keeps SetSceneLoad from being started again on later frames while
            // the flag stays true.
            if (false == sceneLoadStarted)
            {
                if (ResourceSwitcher.bIsFileStop == true)
                {
                    SetSceneLoad();
                    sceneLoadStarted = true;
                }
            }

            // The download coroutine is launched once, and the repatch and stall branches below
            // clear downloadStarted so that it is launched again on the next frame.
            if (false == downloadStarted)
            {
                downloadStarted = true;
                if (CDefine.gLevelName.Contains("stage_") == true)
                    StartCoroutine(ResourceSwitcher.DownLoadAssetBundleOnce(ResourceSwitcher.GetSceneUpdateInfo(CDefine.gLevelName)));
            }

            if (false == ResourceSwitcher.bIsFileStop)
            {
                // A repatch request clears all stall-tracking state, so the download restarts from
                // scratch.
                if (ResourceSwitcher.m_bIsRepatchProcessAble == true)
                {
                    ResourceSwitcher.m_bIsRepatchProcessAble = false;
                    StopAllCoroutines();
                    downloadStarted = false;
                    ResourceSwitcher.bIsFileStop = false;
                    lastCheckTime = -10;
                    lastProgress = 0;
                    lastDownloadName = string.Empty;
                }

                // Samples the download every 10 seconds. Example: at t=20 the file is A at 40%,
                // and at t=30 it is still A at 40%, so the download counts as stalled.
                if (lastCheckTime + 10.0f < Time.time)
                {
                    lastCheckTime = Time.time;

                    // A non-empty lastDownloadName means an earlier sample exists to compare
                    // against.
                    if (lastDownloadName != string.Empty && (lastProgress == ResourceSwitcher.DownloadingPercent) && lastDownloadName == ResourceSwitcher.LoadingFileName)
                    {
                        // When stalled, this stops the coroutines and clears downloadStarted so
                        // the next frame relaunches the download. lastCheckTime is kept, so the
                        // next check comes 10 seconds later.
                        StopAllCoroutines();
                        downloadStarted = false;
                        ResourceSwitcher.bIsFileStop = false;
                        lastProgress = 0;
                        lastDownloadName = string.Empty;
                    }
                    else
                    {
                        lastProgress = ResourceSwitcher.DownloadingPercent;
                        lastDownloadName = ResourceSwitcher.LoadingFileName;
                    }
                }
            }
        }

        // 씬 변경에 의한 로딩 적용 : 서버는 그대로 있는 상황에서 씬만 변경하는 경우
        if (m_asyncOperation != null)
        {
            // Unity's AsyncOperation.progress stops at 0.9 while activation is held back, so 0.9
            // and above shows as full. For example, 0.9 gives a value of 1 and the label
            // "Loading...100".
            progressBar.value = m_asyncOperation.progress >= 0.9f ? 1f : m_asyncOperation.progress;
            EditUILabelText("Loading_set_txt_loading", "Loading..." + CDefine.FloorPoint(progressBar.value * 100f, 0).ToString());
            if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork() == true)
            {
                // Sent only once the bar is full.
                if (needSendCompleteLoading && progressBar.value >= 1.0f)
                {
                    PVPServer.CPVPClient pvp_client = (CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP) as PVPServer.CPVPClient);
                    pvp_client.SendC_PVP_COMPLETE_LOADING();
                    needSendCompleteLoading = false;
                }
            }
        }
    }

    /// <summary>
    /// Only the loading-complete packet is handled here, and every other sub-type is ignored.
    /// </summary>
    public override void NetworkMessageParser(PVPServer.CPVPPacket.SUB packet_type, PKS_PACKET _packet)
    {
        switch (packet_type)
        {
            case PVPServer.CPVPPacket.SUB.PVP_C_COMPLETE_LOADING:
                ProcessPVP_C_COMPLETE_LOADING(_packet as PVPServer.CPVPPacket.PVP_C_COMPLETE_LOADING);
                break;
        }
    }

    private void ProcessPVP_C_COMPLETE_LOADING(PVPServer.CPVPPacket.PVP_C_COMPLETE_LOADING rpk)
    {
        CDefine.DebugLog("PVP_C_COMPLETE_LOADING error:----------------------------------------" + (CommonNet.ErrorNum)rpk.sError);

        // A non-zero error code returns early, leaving the turn state and scene activation
        // unchanged.
        if (rpk.sError != 0)
            return;

        // When isReady is true, this side defends first; otherwise it attacks first. The turn
        // count starts again at zero.
        CSingleton<CClient>.Instance.GameMode.m_eCurrTurn = (rpk.isReady.b == true) ? CGameMode.e_TurnType.ready_defense : CGameMode.e_TurnType.ready_attack;
        CSingleton<CClient>.Instance.GameMode.m_nTurnCount = 0;

        // The check covers a reply that arrives before the scene load has created its operation.
        if (m_asyncOperation != null)
            m_asyncOperation.allowSceneActivation = true;
    }

    /// <summary>
    /// Start calls this directly outside asset-bundle mode, and Update calls it once the download
    /// flag is set.
    /// </summary>
    private void SetSceneLoad()
    {
        StartCoroutine(LoadScene(CDefine.gLevelName, 0.0f));
    }
}
