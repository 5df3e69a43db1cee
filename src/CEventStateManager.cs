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
        if (CSingleton<CState>.instance.CurrentState == CSingleton<CState>.instance.NextState)
        {
            UpdateEventState();
        }

        // This check runs after the update, so a state set during UpdateEventState can be applied
        // in the same frame when FinishTime has already passed.
        if (CSingleton<CState>.instance.CurrentState != CSingleton<CState>.instance.NextState && CSingleton<CState>.instance.FinishTime <= Time.time)
        {

            // PreviousState is set to the new state too, so the revert below stays idle until
            // PreviousState is changed again.
            CSingleton<CState>.instance.CurrentState = CSingleton<CState>.instance.NextState;
            CSingleton<CState>.instance.PreviousState = CSingleton<CState>.instance.NextState;
            CSingleton<CState>.instance.BeginTime = Time.time;
        }
        // A WaitTime of zero disables the revert; once it fires it is cleared, so it happens once
        // per armed wait.
        if (CSingleton<CState>.instance.CurrentState != CSingleton<CState>.instance.PreviousState && Time.time >= CSingleton<CState>.instance.WaitTime && CSingleton<CState>.instance.WaitTime > 0.0f)
        {
            CSingleton<CState>.instance.WaitTime = 0.0f;
            CSingleton<CState>.instance.CurrentState = CSingleton<CState>.instance.PreviousState;
            CSingleton<CState>.instance.NextState = CSingleton<CState>.instance.PreviousState;
        }
    }

    public void UpdateEventState()
    {
        switch (CSingleton<CState>.instance.CurrentState)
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
