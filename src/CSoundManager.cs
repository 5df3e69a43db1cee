/*
 * Wraps the client's sound control. Init fetches the control, registers the sound root with it,
 * records the name of every AudioSource under that root for removal on destroy, and finds the
 * scene object that parents duplicated sources. Most public methods ignore null or empty names and
 * forward to the control. AddPlay copies a registered source onto a new child object so the same
 * clip can overlap itself, and Update destroys each copy once its clip length has passed since it
 * started. PlayMotionSoundAtState maps an animator state to a motion sound name, with one table
 * for indices 1 and 2 and another for every other index.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class CSoundManager : CManager
{
    /// <summary>
    /// Parent for the objects AddPlay creates, found by name in Init.
    /// </summary>
    private GameObject obj;
    /// <summary>
    /// One duplicated source, together with the Time.time at which it started playing.
    /// </summary>
    public class CAddSound
    {
        public AudioSource src;
        public float time;
    }

    private CSoundControl m_soundCtrl
        = null;

    //Handle defulat sound file load
    private List< string > m_ast
        = new List< string >();

    /// <summary>
    /// Copies still playing. UpdateAddSound and ClearAddSound destroy their objects.
    /// </summary>
    private List< CAddSound > listAS = new List< CAddSound >();

    public CSoundManager( CManager.EManagerID _eManagerID, float _fUpdateTerm )
        : base( _eManagerID, _fUpdateTerm )
    {
    }

    public override void OnDestroy()
    {
        // Depends on Init having set m_soundCtrl. The registered names are removed from the
        // control, and every copied source is destroyed.
        m_soundCtrl.RemoveFile( m_ast );
        ClearAddSound();

        m_ast.Clear();
        m_ast = null;
    }

    public override void Init()
    {
        //Load sound file
        m_soundCtrl = ( CSoundControl )CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL );
        m_soundCtrl.AddFile( CSingletonMono< CHierarchy >.Instance.obSoundRoot );

        //Reieve all sound file info
        AudioSource[] ar = CSingletonMono< CHierarchy >.Instance.obSoundRoot.GetComponentsInChildren< AudioSource >( true );

        // The GetComponentsInChildren call above passes true, so inactive children are included
        // and their names are removed on destroy as well.
        for( int i = 0 ; i < ar.Length ; ++i )
            m_ast.Add( ar[i].name );

        //오디오소스에 쌓일 게임오브젝트
        obj = GameObject.Find( "AudioSource" );
    }

    public override void LoadFromFile()
    {
        CGameMain cgameMain
            = ( CGameMain )Manager( CManager.EManagerID.MI_GAME_MAIN );

        cgameMain.AddManagerLoadComplete();
    }

    public override void Update()
    {
        UpdateAddSound();
    }

    private void UpdateAddSound()
    {
        // The index advances only when nothing is removed, because RemoveAt shifts the next entry
        // into the same slot. For example, a copy started at 10.0 with a 2.5-second clip is
        // destroyed on the first update where Time.time is at least 12.5. Entries without a source
        // or clip are never removed here.
        for( int i = 0 ; i < listAS.Count ; )
        {
            CAddSound addSound = listAS[ i ];

            if( null != addSound )
            {
                if( ( null != addSound.src ) && ( null != addSound.src.clip ) )
                {
                    if( ( addSound.time + addSound.src.clip.length ) <= Time.time )
                    {
                        GameObject.Destroy( listAS[ i ].src.gameObject );
                        listAS[ i ] = null;
                        listAS.RemoveAt( i );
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
    /// Destroys every copied source's object, whether or not it has finished, then empties the
    /// list.
    /// </summary>
    public void ClearAddSound()
    {
        for( int i = 0 ; i < listAS.Count ; i++ )
        {
            if( null != listAS[ i ].src && null != listAS[ i ].src.gameObject )
            {
                GameObject.Destroy( listAS[ i ].src.gameObject );
            }
        }

        listAS.Clear();
    }

    //Function List...

    public void Clear()
    {
        m_soundCtrl.Clear();
    }

    public void Delete( string _strFile )
    {
        m_soundCtrl.Delete( _strFile );
    }

    public bool IsPlaying( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return false;

        return m_soundCtrl.IsPlaying( _strFile );
    }

    public float GetSoundLength( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return 0.0f;

        return m_soundCtrl.GetSoundLength( _strFile );
    }

    public void StopBcast()
    {
        m_soundCtrl.StopBcast();
    }

    public bool IsBcastPlaying()
    {
        return m_soundCtrl.IsBcastPlaying();
    }

    /// <summary>
    /// Returns without effect if the name is empty or the control has no source for it.
    /// </summary>
    public void AddPlay( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        //Get sound source
        AudioSource source
            = m_soundCtrl.GetAudioSource( _strFile );

        if( null == source )
            return;

        //오디오소스를 담을 게임오브젝트
        GameObject objClone = new GameObject();

        objClone.name = _strFile;
        // The copy lives under the object found in Init, and it is named after the requested file.
        objClone.transform.parent = obj.transform;
        AudioSource newSource = ( AudioSource )objClone.AddComponent( typeof( AudioSource ) );

        //Copy sound source
        newSource.bypassEffects = source.bypassEffects;
        // The clip reference is shared, and the settings are copied one by one. Copying time and
        // timeSamples makes the new source start at the original's current position.
        newSource.clip = source.clip;
        newSource.dopplerLevel = source.dopplerLevel;
        newSource.ignoreListenerPause = source.ignoreListenerPause;
        newSource.ignoreListenerVolume = source.ignoreListenerVolume;
        newSource.loop = source.loop;
        newSource.maxDistance = source.maxDistance;
        newSource.minDistance = source.minDistance;
        newSource.mute = source.mute;
        newSource.panStereo = source.panStereo;
        newSource.spatialBlend = source.spatialBlend;
        newSource.pitch = source.pitch;
        newSource.playOnAwake = source.playOnAwake;
        newSource.priority = source.priority;
        newSource.rolloffMode = source.rolloffMode;
        newSource.spread = source.spread;
        newSource.time = source.time;
        newSource.timeSamples = source.timeSamples;
        newSource.velocityUpdateMode = source.velocityUpdateMode;
        newSource.volume = source.volume;
        newSource.gameObject.SetActive( true );

        //Play source
        newSource.Play();

        // The start time recorded here, plus the clip length, decides when UpdateAddSound destroys
        // the copy.
        CAddSound addSound = new CAddSound();
        addSound.time = Time.time;
        addSound.src = newSource;

        //Add Queue
        listAS.Add( addSound );
    }

    public void Play( string _strFile, bool _bMustPlay = false )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        //Play sound
        m_soundCtrl.Play( _strFile, _bMustPlay );
    }

    /// <summary>
    /// The lookup has two steps: the index and motion name resolve to a file through the control,
    /// and nothing plays when that resolves to no name.
    /// </summary>
    public void PlayMotionSound( int _npcIndex, string _strMotionSound, bool _bMustPlay = false )
    {
        if( null == _strMotionSound || _strMotionSound == string.Empty )
            return;

        //Retrieve sound file
        string strSoundFile = m_soundCtrl.GetMotionSound( _npcIndex, _strMotionSound );
        if( null == strSoundFile || strSoundFile == string.Empty )
            return;

        //Play motion sound
        m_soundCtrl.Play( strSoundFile, _bMustPlay );
    }

    /// <summary>
    /// A state without a case leaves the name empty and still goes to GetMotionSound. Only a
    /// non-empty file result plays.
    /// </summary>
    public void PlayMotionSoundAtState( int _nNpcIndex, CAnimatorController.e_State _eState, bool _bMustPlay = false )
    {
        if( CAnimatorController.e_State.None == _eState )
            return;

        string strMotionSoundName = string.Empty;
        switch( _nNpcIndex )
        {
            // Indices 1 and 2 use this table. For example, index 1 with Run looks up its own run
            // entry, while a state such as mon_crying gets no name here.
            case 1: //plyer NpcModel_1
            case 2: //plyer NpcModel_2
                switch( _eState )
                {
                    case CAnimatorController.e_State.AttackReady:
                        strMotionSoundName = "조준";
                        break;
                    case CAnimatorController.e_State.AttackShoot:
                        strMotionSoundName = "발사";
                        break;
                    case CAnimatorController.e_State.Attack:
                        strMotionSoundName = "공격";
                        break;
                    case CAnimatorController.e_State.Walk:
                        strMotionSoundName = "걷기";
                        break;
                    case CAnimatorController.e_State.Run:
                        strMotionSoundName = "달리기";
                        break;
                    case CAnimatorController.e_State.Roll:
                        strMotionSoundName = "회피";
                        break;
                    case CAnimatorController.e_State.Hit:
                        strMotionSoundName = "피격";

                        break;
                    case CAnimatorController.e_State.Die:
                        strMotionSoundName = "사망";
                        break;
                }
                break;

            // Every other index uses this table, including 0 and negative values.
            default:
                switch( _eState )
                {
                    case CAnimatorController.e_State.Attack:
                        strMotionSoundName = "공격1";
                        break;
                    case CAnimatorController.e_State.Die:
                        strMotionSoundName = "사망";
                        break;
                    case CAnimatorController.e_State.Hit:
                        strMotionSoundName = "피격";
                        break;
                    case CAnimatorController.e_State.Walk:
                        strMotionSoundName = "걷기";
                        break;
                    case CAnimatorController.e_State.mon_standing_108:
                        strMotionSoundName = "기상";
                        break;
                    case CAnimatorController.e_State.mon_crying:
                        strMotionSoundName = "소환";
                        break;
                    case CAnimatorController.e_State.mon_bounce_108:
                        strMotionSoundName = "충돌";
                        break;
                    case CAnimatorController.e_State.mon_jump_start:
                        strMotionSoundName = "점프시작";
                        break;
                    case CAnimatorController.e_State.mon_jump_end:
                        strMotionSoundName = "점프시작";
                        break;
                }
                break;
        }

        //Retrieve sound file
        string strSoundFile = m_soundCtrl.GetMotionSound( _nNpcIndex, strMotionSoundName );
        if( null == strSoundFile || strSoundFile == string.Empty )
            return;

        //Play motion sound
        m_soundCtrl.Play( strSoundFile, _bMustPlay );
    }

    public void PlayBGM( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        //Play sound
        m_soundCtrl.PlayBGM( _strFile );
    }

    public void Play( string _strFile, float _fPlaySec )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        //Play sound
        m_soundCtrl.Play( _strFile, _fPlaySec );
    }

    public void Pause( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        m_soundCtrl.Pause( _strFile );
    }

    public void Stop( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        m_soundCtrl.Stop( _strFile );
    }

    /// <summary>
    /// Uses the same lookup as PlayMotionSound, so the same index and name stop the file that call
    /// started.
    /// </summary>
    public void StopMotionSound( int _nNpcIndex, string _strMotionSound )
    {
        if( null == _strMotionSound || _strMotionSound == string.Empty )
            return;

        //Retrieve sound file
        string strSoundFile = m_soundCtrl.GetMotionSound( _nNpcIndex, _strMotionSound );
        if( null == strSoundFile || strSoundFile == string.Empty )
            return;

        //Stop motion sound
        m_soundCtrl.Stop( strSoundFile );
    }

    public void StopLastBGM()
    {
        m_soundCtrl.StopLastBGM();
    }

    public void StopLastFan()
    {
        m_soundCtrl.StopLastFan();
    }

    public void PlayOneShot( string _strFile )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        m_soundCtrl.PlayOneShot( _strFile );
    }

    public void PlayClipAtPoint( string _strFile, Vector3 _vec3Point )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        m_soundCtrl.PlayClipAtPoint( _strFile, _vec3Point );
    }

    public void PlayClipAtPoint( string _strFile, Vector3 _vec3Point, float _fVolume )
    {
        if( null == _strFile || _strFile == string.Empty )
            return;

        m_soundCtrl.PlayClipAtPoint( _strFile, _vec3Point, _fVolume );
    }

    public void SoundMute( bool _bMute )
    {
        m_soundCtrl.SoundMute( _bMute );
    }

    public void BGMVolume( float _fVol )
    {
        m_soundCtrl.BGMVolume( _fVol );
    }

    public void FXVolume( float _fVol )
    {
        m_soundCtrl.FXVolume( _fVol );
    }

    public void BroadCastMute( bool _bMute )
    {
        m_soundCtrl.BroadCastMute( _bMute );
    }

    public void StopCheerAll()
    {
        m_soundCtrl.StopCheerAll();
    }
}
