using UnityEngine;

public class CEventStateManager : CManager
{

    public override void OnDestroy()
    {

    }

    public CEventStateManager(CManager.EManagerID _evp, float updateSecond)
        : base(_evp, updateSecond)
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
        // The pending state is applied only after FinishTime, so game-state logic runs only while
        // no transition is pending.
        if (CSingleton<CState>.Instance.CurrentState == CSingleton<CState>.Instance.NextState)
        {
            UpdateEventState();
        }

        // This check runs after the update, so a state set during UpdateEventState can be applied
        // in the same frame when FinishTime has already passed.
        if (CSingleton<CState>.Instance.CurrentState != CSingleton<CState>.Instance.NextState && CSingleton<CState>.Instance.FinishTime <= Time.time)
        {

            // PreviousState is set to the new state too, so the revert below stays idle until
            // PreviousState is changed again.
            CSingleton<CState>.Instance.CurrentState = CSingleton<CState>.Instance.NextState;
            CSingleton<CState>.Instance.PreviousState = CSingleton<CState>.Instance.NextState;
            CSingleton<CState>.Instance.BeginTime = Time.time;
        }
        // A WaitTime of zero disables the revert; once it fires it is cleared, so it happens once
        // per armed wait.
        if (CSingleton<CState>.Instance.CurrentState != CSingleton<CState>.Instance.PreviousState && Time.time >= CSingleton<CState>.Instance.WaitTime && CSingleton<CState>.Instance.WaitTime > 0.0f)
        {
            CSingleton<CState>.Instance.WaitTime = 0.0f;
            CSingleton<CState>.Instance.CurrentState = CSingleton<CState>.Instance.PreviousState;
            CSingleton<CState>.Instance.NextState = CSingleton<CState>.Instance.PreviousState;
        }
    }

    public void UpdateEventState()
    {
        switch (CSingleton<CState>.Instance.CurrentState)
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
