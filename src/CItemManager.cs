/*
 * Stub item manager within the manager framework. LoadFromFile tells the game-main manager this
 * manager has finished loading, so overall loading can complete. Update switches on the shared
 * CState state, but every case is still empty.
 */
using UnityEngine;

public class CItemManager : CManager
{
    public override void OnDestroy()
    {

    }

    public CItemManager(CManager.EManagerID _eManagerID, float updateSecond)
        : base(_eManagerID, updateSecond)
    {
    }

    public override void Init()
    {


    }

    public override void LoadFromFile()
    {
        // The game-main manager is found by ID in the shared list, and the cast assumes that slot
        // holds a CGameMain.
        CGameMain gmm = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        gmm.AddManagerLoadComplete();
    }
    public override void Update()
    {
        // Each listed state is a placeholder, and any other state falls through without action.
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
            case CState.E_EVENT_STATES.ESTATE_PLAYING:
                {


                    break;
                }
            case CState.E_EVENT_STATES.ESTATE_RESULT:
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
