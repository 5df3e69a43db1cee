/*
 * Keeps a list of timed triggers and runs them on each update. A trigger is started once, when
 * Time.time first passes its StartTime. It is then updated every frame, and after its FinishTime
 * it is destroyed and removed. FinishUpdate then runs on every trigger left. While
 * ActivateAllTrigger has turned them off, nothing runs, and each trigger's start and finish times
 * are pushed forward by the frame delta, which holds the schedule in place. Triggers are added
 * with duplicates skipped, and removed by index, exact type or both, with OnDestroy called on each
 * one.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class CTriggerManager : CManager
{
    private List< CTrigger > _trigger;
    /// <summary>
    /// Starts as true, so triggers run until ActivateAllTrigger(false) is called.
    /// </summary>
    private bool _activeAll = true;

    public CTriggerManager( CManager.EManagerID _eManagerID, float _fUpdateTerm )
        : base( _eManagerID, _fUpdateTerm )
    {
        _trigger = new List< CTrigger >();
    }

    public override void OnDestroy()
    {
        ClearTrigger();
        _trigger = null;
    }

    public void ClearTrigger()
    {
        for( int i = 0 ; i < _trigger.Count ; i++ )
            _trigger[i] = null;

        _trigger.Clear();
    }

    public override void Init()
    {
    }

    public override void LoadFromFile()
    {
        CGameMain cgameMain
            = ( CGameMain )Manager( CManager.EManagerID.MI_GAME_MAIN );

        cgameMain.AddManagerLoadComplete();
    }

    public void ActivateAllTrigger( bool _active )
    {
        _activeAll = _active;
    }

    public override void Update()
    {
        if( _activeAll )
        {
            CTrigger cTrig = null;
            // The index advances only when the current trigger stays in the list. For example,
            // with StartTime 5 and FinishTime 8, the trigger starts on the first frame after 5,
            // updates each frame, and is removed on the first frame after 8. A trigger whose
            // finish time has already passed gets Start, one Update and removal in the same frame.
            for( int i = 0 ; i < _trigger.Count ; )
            {
                cTrig = _trigger[i];
                if( cTrig.StartTime < Time.time )
                {
                    if( cTrig.IsDone == false )
                    {
                        cTrig.Start();
                        cTrig.IsDone = true;
                    }

                    cTrig.Update();

                    //Destroy trigger
                    if( cTrig.FinishTime < Time.time )
                    {
                        _trigger.Remove( cTrig );
                        cTrig.OnDestroy();
                        cTrig = null;
                    }
                    else
                        ++i;
                }
                else
                    ++i;
            }

            // Runs on every remaining trigger, including those that have not started yet.
            foreach( CTrigger cTrigger in _trigger )
                cTrigger.FinishUpdate();
        }
        else
        {
            // For example, half a second spent paused moves both times half a second later, so the
            // time left until start and finish is kept.
            foreach( CTrigger cTrigger in _trigger )
            {
                cTrigger.StartTime += Time.deltaTime;
                cTrigger.FinishTime += Time.deltaTime;
            }
        }
    }

    //Function List...
    public void CreateTrigger( CTrigger _trigger )
    {
        // A trigger already in the list is ignored, so the same trigger cannot be added or have
        // its manager list set twice.
        for( int i = 0 ; i < this._trigger.Count ; i++ )
        {
            if( object.Equals( _trigger, this._trigger[i] ) )
                return;
        }

        // The new trigger shares this manager's ManagerList before it joins the list.
        _trigger.ManagerList = ManagerList;
        this._trigger.Add( _trigger );
    }

    /// <summary>
    /// Matches the exact runtime type and the index. Each match writes its meshLocalName into the
    /// global CDefine.g_strDir, even when the direction does not match. A matching trigger gets one
    /// Update and OnDestroy and is removed, without Start being called.
    /// </summary>
    public void RunByCTriggerImmediateRotation( int _nIndex, string _strDir )
    {
        CTrigger cTrig = null;
        for( int i = 0 ; i < _trigger.Count ; )
        {
            cTrig = _trigger[i];
            if( cTrig.GetType() == typeof( CTriggerImmediateRotation ) )
            {
                if( ( ( CTriggerImmediateRotation )( cTrig ) ).Index == _nIndex )
                {
                    CDefine.g_strDir = ( ( CTriggerImmediateRotation )( cTrig ) ).meshLocalName;

                    if( CDefine.g_strDir == _strDir )
                    {
                        cTrig.Update();
                        cTrig.OnDestroy();
                        _trigger.RemoveAt( i );
                        cTrig = null;
                    }
                    else
                        ++i;
                }
                else
                    ++i;
            }
            else
                ++i;
        }
    }

    /// <summary>
    /// Removes every trigger with this index, not just the first, and calls OnDestroy before each
    /// removal.
    /// </summary>
    public void RemoveTrigger( int _nIndex )
    {
        for( int i = 0 ; i < _trigger.Count ; )
        {
            if( _trigger[i].Index == _nIndex )
            {
                _trigger[i].OnDestroy();
                _trigger.RemoveAt( i );
            }
            else
                ++i;
        }
    }

    /// <summary>
    /// Compares with GetType, so subclasses of the given type are kept.
    /// </summary>
    public void RemoveTrigger( Type type )
    {
        for( int i = 0 ; i < _trigger.Count ; )
        {
            if( _trigger[i].GetType() == type )
            {
                _trigger[i].OnDestroy();
                _trigger.RemoveAt( i );
            }
            else
                ++i;
        }
    }

    /// <summary>
    /// Both the exact type and the index must match for a trigger to be removed.
    /// </summary>
    public void RemoveTrigger( int _nIndex, Type type )
    {
        for( int i = 0 ; i < _trigger.Count ; )
        {
            if( _trigger[i].GetType() == type && _trigger[i].Index == _nIndex )
            {
                _trigger[i].OnDestroy();
                _trigger.RemoveAt( i );
            }
            else
                ++i;
        }
    }
}
