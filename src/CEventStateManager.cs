/*
 * Advances the shared CState state machine on each update. A requested changeState is applied once
 * changeStateTime has passed, and a separately armed delayedState is applied once
 * delayedChangeStateTime has passed. The per-state hook runs only while no change is pending.
 * LoadFromFile reports completion to the game-main manager, which it finds through the shared
 * manager list.
 */
using UnityEngine;

public class CEventStateManager : CManager
{

    public override void OnDestroy()
    {

    }

    public CEventStateManager(CManager.EManagerID _eManagerID, float updateSecond)
        : base(_eManagerID, updateSecond)
    {
    }

    public override void Init()
    {


    }

    public override void LoadFromFile()
    {
        CGameMain gmm = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        gmm.AddManagerLoadComplete();
    }



    public override void Update()
    {
        // Per-state work runs only when no change is pending, so a frame that sees a newly
        // requested state skips the hook.
        if (CSingleton<CState>.Instance.curState == CSingleton<CState>.Instance.changeState)
        {
            UpdateEventState();
        }

        // Committing also copies changeState into delayedState, so the delayed branch below does
        // not fire for this same change. time_check records the moment the state was entered.
        if (CSingleton<CState>.Instance.curState != CSingleton<CState>.Instance.changeState && CSingleton<CState>.Instance.changeStateTime <= Time.time)
        {

            CSingleton<CState>.Instance.curState = CSingleton<CState>.Instance.changeState;
            CSingleton<CState>.Instance.delayedState = CSingleton<CState>.Instance.changeState;
            CSingleton<CState>.Instance.time_check = Time.time;
        }
        // A positive delayedChangeStateTime arms a second, independent transition. Resetting it to
        // 0 disarms it so it applies only once, and syncing changeState keeps the first branch
        // from seeing a pending change.
        if (CSingleton<CState>.Instance.curState != CSingleton<CState>.Instance.delayedState && Time.time >= CSingleton<CState>.Instance.delayedChangeStateTime && CSingleton<CState>.Instance.delayedChangeStateTime > 0.0f)
        {
            CSingleton<CState>.Instance.delayedChangeStateTime = 0.0f;
            CSingleton<CState>.Instance.curState = CSingleton<CState>.Instance.delayedState;
            CSingleton<CState>.Instance.changeState = CSingleton<CState>.Instance.delayedState;
        }
    }

    public void UpdateEventState()
    {
        // The listed states have no work yet, and states not listed fall through without action.
        switch (CSingleton<CState>.Instance.curState)
        {
            case CState.E_EVENT_STATES.ESTATE_INIT:
                {

                    break;


                }
            case CState.E_EVENT_STATES.ESTATE_INTRO:
                {

                    break;
                }
            case CState.E_EVENT_STATES.ESTATE_END_GAME:
                {

                    break;
                }
        }
    }
}
