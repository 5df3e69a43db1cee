/*
 * Keeps a name-keyed registry of Unity AudioSources and plays, stops, mutes and sets volume on
 * them. Playback and query methods resolve a name through SetAudioSource, which fills the one-slot
 * asTarget cache that the caller then acts on. Sources come from a root prefab loaded once in
 * Update, from objects passed to AddFile, or from per-name prefabs loaded on first use. Update
 * also rotates background music according to the loaded scene and fires queued delayed sounds once
 * their time arrives. A separate XML sound table, read by LoadFromFile, maps an index and an
 * action key to a sound name for GetMotionSound.
 */
using UnityEngine;

using System.IO;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// [COMMENT]
/// 컨트롤 - 사운드 관리
/// </summary>
public class CSoundControl : CControl
{
    /// <summary>
    /// [COMMENT]
    /// 딜레이 재생할 사운드 정보
    /// </summary>
    public class CDelaySound
    {
        /// <summary>
        /// Name that Update passes to Play(string) when the entry fires, so it is resolved through
        /// soundList or a prefab at that moment.
        /// </summary>
        public string SoundName;
        /// <summary>
        /// Absolute game time in seconds, compared against Time.time in Update. Play(name, second)
        /// sets it to Time.time plus the delay, so a 2-second delay requested at time 10 fires on
        /// the first Update at or after 12.
        /// </summary>
        public float Time;

        public CDelaySound()
        {

        }
    }

    /// <summary>
    /// Registry keyed by AudioSource object name. Entries can compare equal to null once Unity
    /// destroys the underlying object; SetAudioSource drops such entries when it meets them, while
    /// the mute and volume loops just skip them.
    /// </summary>
    public Dictionary<string, AudioSource> soundList = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Pending delayed sounds, drained in Update; null entries are stepped over by both Update and
    /// Delete.
    /// </summary>
    private List<CDelaySound> delaySoundList = new List<CDelaySound>();

    /// <summary>
    /// One-slot cache holding the source most recently resolved by SetAudioSource. Playback methods
    /// read it right after a successful SetAudioSource call, so no other lookup may run in between.
    /// Stop, StopLastBGM, StopLastFan and RemoveFile reset it to null, forcing the next lookup back
    /// through soundList.
    /// </summary>
    private AudioSource asTarget;

    /// <summary>
    /// Set once the root prefab has been instantiated and registered; until then Update retries
    /// LoadSoundRoot every frame and does nothing else.
    /// </summary>
    private bool bInitSoundRoot;

    /// <summary>
    /// Last music name and last fanfare or ambience name recorded by SaveLastBGM_fan, which stops
    /// the previous one before replacing it. Both start empty, which SetAudioSource rejects, so the
    /// first Stop on them does nothing.
    /// </summary>
    private string lastsaveBGM = string.Empty;
    private string lastsaveFan = string.Empty;
    /// <summary>
    /// Rotation cursors for title, main and result music start at the last array element, so the
    /// first rotation step wraps to element 0 and plays the first track. gamePlayBgm starts empty
    /// and is picked at random on first use.
    /// </summary>
    private string LobbyBGM = CDefine.STR_BGM_TITLE[CDefine.STR_BGM_TITLE.Length - 1];
    private string mainBGM = CDefine.STR_BGM_MAIN[CDefine.STR_BGM_MAIN.Length - 1];
    private string gamePlayBgm = string.Empty;
    private string ResultBGM = CDefine.STR_BGM_RESULT[CDefine.STR_BGM_RESULT.Length - 1];

    /// <summary>
    /// Rows from the XML file keyed by their index attribute. The pc and mon sections share this
    /// one dictionary, so an index that appears in both keeps whichever row was read first.
    /// </summary>
    Dictionary<int, stSoundTable> sound_table = new Dictionary<int, stSoundTable>();

    public List<CDelaySound> DelaySoundList
    {
        set { delaySoundList = value; }
        get { return delaySoundList; }
    }

    /// <summary>
    /// Setting this chooses the current in-game track. UpdateGamePlayBGM advances from it to the
    /// next map track when it finds nothing playing; setting it to empty makes the next call pick
    /// at random again.
    /// </summary>
    public string GamePlayBGM
    {
        set { gamePlayBgm = value; }
        get { return gamePlayBgm; }
    }

    public CSoundControl(CControl.EControlID eID, float fProgress)
        : base(eID, fProgress)
    {
    }

    /// <summary>
    /// Clear must run before delaySoundList is nulled because ClearDelaySound reads the list;
    /// likewise ClearSound needs soundList before it is set to null.
    /// </summary>
    public override void OnDestroy()
    {
        Clear();

        delaySoundList = null;

        ClearSound();

        soundList = null;
    }

    /// <summary>
    /// Copies the keys first because removing from a Dictionary while enumerating its Keys
    /// invalidates the enumerator. Each entry is nulled and then removed. The AudioSource
    /// GameObjects themselves are not destroyed here.
    /// </summary>
    private void ClearSound()
    {
        List<string> nameList = new List<string>();
        foreach (string key in soundList.Keys)
        {
            nameList.Add(key);
        }

        for (int j = 0; j < nameList.Count; j++)
        {
            soundList[nameList[j]] = null;
            soundList.Remove(nameList[j]);
        }

        soundList.Clear();
        nameList.Clear();
        nameList = null;
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Picks the XML source by ResourceSwitcher mode, parses it into sound_table, and only then
    /// reports completion to the client, so the table is already filled when completion is
    /// reported.
    /// </summary>
    public override void LoadFromFile()
    {
        string szFileName = "sound_table.xml";

        XmlDocument xmlDoc = new XmlDocument();

        // [COMMENT] 최초 업데이트 리소스
        string szFullPath = ResourceSwitcher.StreamingAssetFilePath + szFileName;

        // In eResources mode the file is read as-is from streaming assets. In the other mode its
        // local bundle copy, named by the update info's completeName, is decrypted into memory
        // with a key built from a fixed prefix and the file name.
        if ( ResourceSwitcher.eMode.eResources == ResourceSwitcher.Mode )
        {
            Stream spriteStream = CDefine.LoadStreamingAsset( szFullPath );
            xmlDoc.Load( spriteStream );
        }
        else
        {
            szFullPath =
                ResourceSwitcher.LocalAssetBundlePath +
        ResourceSwitcher.GetXmlUpdateInfo( szFileName ).completeName;

            Stream meta_stream = new MemoryStream( CEncryptor.DecryptToByte( szFullPath, "KEY_PREFIX" + Path.GetFileName( szFileName ) ) );
            xmlDoc.Load( meta_stream );
        }

        LoadSoundTable( xmlDoc );

        ( (CClient)CSingleton<CClient>.Instance ).AddControlLoadComplete();
    }

    /// <summary>
    /// Walks the root's children and handles only elements named pc and mon; other section names
    /// are ignored. Each child row becomes one stSoundTable whose dicSoundInfo maps an attribute
    /// name to its value. Rows with a missing or empty index are skipped, and int.Parse throws on
    /// an index that is not an integer.
    /// </summary>
    private void LoadSoundTable( XmlDocument xmlDoc )
    {
        XmlElement rootNode = xmlDoc.DocumentElement;
        XmlNodeList rootNodeChildList = rootNode.ChildNodes;
        for ( int i = 0; i < rootNodeChildList.Count; i++ )
        {
            switch ( rootNodeChildList[i].Name )
            {
                case "pc":
                    XmlNodeList pcNodeChildList = rootNodeChildList[i].ChildNodes;
                    XmlAttributeCollection pcChildAC = null;
                    string pcAttrString = string.Empty;

                    for ( int j = 0; j < pcNodeChildList.Count; j++ )
                    {
                        // Attributes of the current row. Indexing by name returns null for an
                        // absent attribute, which every check below guards against before reading
                        // Value.
                        pcChildAC = pcNodeChildList[j].Attributes;

                        pcAttrString = "index";
                        if ( null == pcChildAC[pcAttrString]
                            || pcChildAC[pcAttrString].Value == string.Empty )
                            continue;

                        // Each row gets its own dictionary, and each attribute name is added at
                        // most once. An attribute that is absent or empty leaves no entry, so
                        // GetMotionSound returns an empty string for that key.
                        stSoundTable pcSoundTable = new stSoundTable();
                        pcSoundTable.dicSoundInfo = new Dictionary<string, string>();

                        pcAttrString = "index";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty )
                        {
                            pcSoundTable.nIndex = int.Parse( pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "name";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "조준";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "발사";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "공격";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "걷기";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "달리기";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "회피";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "시작대사";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "피격";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "사망";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "사망직전";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "PVP시작1";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "PVP시작2";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "PVP파이트";
                        if ( null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString) )
                        {
                            pcSoundTable.dicSoundInfo.Add( pcAttrString, pcChildAC[pcAttrString].Value );
                        }

                        pcAttrString = "full_aim";
                        if (null != pcChildAC[pcAttrString]
                            && pcChildAC[pcAttrString].Value != string.Empty
                            && false == pcSoundTable.dicSoundInfo.ContainsKey(pcAttrString))
                        {
                            pcSoundTable.dicSoundInfo.Add(pcAttrString, pcChildAC[pcAttrString].Value);
                        }

                        // A duplicate index keeps the first row; later rows with the same index
                        // are dropped, including rows from the other section.
                        if ( false == sound_table.ContainsKey( pcSoundTable.nIndex ) )
                            sound_table.Add( pcSoundTable.nIndex, pcSoundTable );
                    }
                    break;

                case "mon":
                    XmlNodeList monNodeChildList = rootNodeChildList[i].ChildNodes;
                    XmlAttributeCollection monChildAC = null;
                    string monAttrString = string.Empty;

                    for ( int j = 0; j < monNodeChildList.Count; j++ )
                    {
                        monChildAC = monNodeChildList[j].Attributes;

                        monAttrString = "index";
                        if ( null == monChildAC[monAttrString]
                            || monChildAC[monAttrString].Value == string.Empty )
                            continue;

                        stSoundTable monSoundTable = new stSoundTable();
                        monSoundTable.dicSoundInfo = new Dictionary<string, string>();

                        monAttrString = "index";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty )
                        {
                            monSoundTable.nIndex = int.Parse( monChildAC[monAttrString].Value );
                        }

                        monAttrString = "name";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "사망";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "피격";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "걷기";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "달리기";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "기상";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "소환";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "충돌";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "도망";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "점프시작";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        monAttrString = "점프끝";
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty
                            && false == monSoundTable.dicSoundInfo.ContainsKey(monAttrString) )
                        {
                            monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );
                        }

                        // The entry is stored before the numbered attack keys are read.
                        // dicSoundInfo is the same dictionary object either way, so the keys added
                        // below are still visible through sound_table.
                        if ( false == sound_table.ContainsKey( monSoundTable.nIndex ) )
                            sound_table.Add( monSoundTable.nIndex, monSoundTable );

                        // Numbered attack keys are read in sequence from 1 until the first one
                        // that is missing or empty. For example, a row with attack attributes 1, 2
                        // and 4 yields entries for 1 and 2 only, because the absent 3 ends the
                        // loop.
                        byte ix = 1;
                        monAttrString = "공격" + ix;
                        if ( null != monChildAC[monAttrString]
                            && monChildAC[monAttrString].Value != string.Empty )
                        {
                            while ( null != monChildAC[monAttrString]
                                && monChildAC[monAttrString].Value != string.Empty )
                            {
                                monSoundTable.dicSoundInfo.Add( monAttrString, monChildAC[monAttrString].Value );

                                monAttrString = "공격" + ( ++ix );
                            }
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 파일(루트 까지) 로드
    /// </summary>
    public void LoadSoundRoot()
    {
        // Runs on each Update until it succeeds. If the root prefab cannot be loaded, it returns
        // with the flag still false, so the next frame tries again.
        if ( !bInitSoundRoot )
        {
            UnityEngine.Object pfbFile = ResourceSwitcher.Load( "Prefabs/FX/Sound_Root" );
            if ( pfbFile == null )
                return;

            GameObject goFile = (GameObject)GameObject.Instantiate( pfbFile );
            // DontDestroyOnLoad keeps the root and its child sources alive across scene loads, so
            // the soundList entries taken from it are not destroyed by scene changes.
            GameObject.DontDestroyOnLoad( goFile );

            // Passing true includes inactive children, so sources on disabled objects are
            // registered too. The exact-type check skips subclasses of AudioSource, and a name
            // that is already present keeps its first source.
            AudioSource[] childSoundList = goFile.GetComponentsInChildren<AudioSource>( true );

            for ( int i = 0; i < childSoundList.Length; i++ )
            {
                if ( true == IsAudioSourceType( childSoundList[i] ) )
                {
                    if ( false == soundList.ContainsKey( childSoundList[i].name ) )
                        soundList.Add( childSoundList[i].name, childSoundList[i] );
                }
            }

            bInitSoundRoot = true;
        }
    }

    /// <summary>
    /// Registers the AudioSources under goFile the same way as the root prefab, with duplicate
    /// names keeping the existing source. It then calls InitVolume on the option control after the
    /// new entries are already in soundList.
    /// </summary>
    public void AddFile( GameObject goFile )
    {
        AudioSource[] childSoundList = goFile.GetComponentsInChildren<AudioSource>( true );

        for ( int i = 0; i < childSoundList.Length; i++ )
        {
            if ( true == IsAudioSourceType( childSoundList[i] ) )
            {
                if ( false == soundList.ContainsKey( childSoundList[i].name ) )
                    soundList.Add( childSoundList[i].name, childSoundList[i] );
            }
        }

        COptionControl control_option = (COptionControl)( (CClient)CSingleton<CClient>.Instance ).Control( EControlID.CI_OPTION_CONTROL );
        control_option.InitVolume();
    }

    /// <summary>
    /// Unregisters the names without destroying their objects and ignores names that are not
    /// present. asTarget is cleared so the cache cannot hand back a source that was just removed.
    /// </summary>
    public void RemoveFile( List<string> nameList )
    {
        for ( int i = 0; i < nameList.Count; i++ )
        {
            if ( soundList.ContainsKey( nameList[i] ) )
            {
                soundList[nameList[i]] = null;
                soundList.Remove( nameList[i] );
            }
        }

        asTarget = null;
    }

    /// <summary>
    /// Each frame ensures the root sources exist, picks the background music for the current scene,
    /// and then fires delayed sounds that are due. Music is handled only after the client reports
    /// its default settings as loaded.
    /// </summary>
    public override void Update()
    {
        LoadSoundRoot();

        if ( !bInitSoundRoot )
            return;

        // [COMMENT] 배경음악 업데이트
        if ( null != Application.loadedLevelName
            && ((CClient)CSingleton<CClient>.Instance).IsLoadDefaultSettingComplete() )
        {
            if ( CDefine.SCENE_NAME_PATCH == Application.loadedLevelName || CDefine.SCENE_NAME_TITLE == Application.loadedLevelName )
            {
                // In the patch scene, title music starts only once the patch state is past the
                // company logo; in the title scene it starts right away.
                if ( ( CDefine.SCENE_NAME_PATCH == Application.loadedLevelName && 1 < (int)CSingleton<CState>.Instance.curPatchState )
                    || CDefine.SCENE_NAME_TITLE == Application.loadedLevelName )
                {
                    UpdateTitleBGM();
                }
            }
            else if ( CDefine.SCENE_NAME_INGAME == Application.loadedLevelName
                && null != CSingletonMono<CGamePlay>.Instance
                && CSingletonMono<CGamePlay>.Instance.WaitingTime <= 0.0f )
            {
                // In-game music needs a CGamePlay instance whose WaitingTime has run down to zero
                // or below.
                UpdateGamePlayBGM();
            }
            else if ( CDefine.SCENE_NAME_RESULT == Application.loadedLevelName
                || CDefine.SCENE_NAME_LOTTERY == Application.loadedLevelName )
            {
                // Result and lottery scenes share the result rotation.
                UpdateResultBGM();
            }
            else
            {
                // Reached by any other scene. It is also reached in the in-game scene while no
                // CGamePlay exists or its WaitingTime is still above zero, because those cases
                // fail the in-game branch and fall through, so the main rotation runs then.
                UpdateMainBGM();
            }
        }

        // 지연 재생 처리
        CDelaySound delayData;
        // The index advances only when the current entry stays. After RemoveAt the next entry
        // slides into slot i, so staying put avoids skipping it. Entries due at or before
        // Time.time are played and dropped, and later ones are kept.
        int i = 0;
        while ( i < delaySoundList.Count )
        {
            delayData = delaySoundList[i];

            if ( null != delayData )
            {
                if ( delayData.Time <= Time.time )
                {
                    // Play(string) runs SaveLastBGM_fan again at fire time, so a delayed music or
                    // fanfare name also stops the previously recorded one when it actually starts.
                    Play( delayData.SoundName );

                    delaySoundList[i] = null;
                    delaySoundList.RemoveAt( i );
                }
                else
                {
                    i++;
                }
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Only the delayed-play queue is emptied; registered sources, the cache and the sound table
    /// stay as they are.
    /// </summary>
    public void Clear()
    {
        ClearDelaySound();
    }

    /// <summary>
    /// [COMMENT]
    /// 지연 재생 리스트를 비운다.
    /// </summary>
    public void ClearDelaySound()
    {
        for ( int i = 0; i < delaySoundList.Count; i++ )
        {
            delaySoundList.RemoveAt( i );
        }
        delaySoundList.Clear();
    }

    /// <summary>
    /// [COMMENT]
    /// 지연 재생 리스트에서 특정 사운드가 있으면 삭제한다.
    /// </summary>
    /// <param name="soundName"> 사운드 이름 </param>
    public void Delete( string soundName )
    {
        CDelaySound delayData = null;
        // Removes every queued entry with a matching name, using the same remove-without-advancing
        // pattern as Update. A sound that is already playing is not stopped.
        int i = 0;
        while ( i < delaySoundList.Count )
        {
            delayData = delaySoundList[i];

            if ( null != delayData )
            {
                if ( delayData.SoundName == soundName )
                {
                    delaySoundList[i] = null;
                    delaySoundList.RemoveAt( i );
                }
                else
                {
                    i++;
                }
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Uses exact type equality, so an object whose runtime type derives from AudioSource returns
    /// false and is not registered by LoadSoundRoot or AddFile.
    /// </summary>
    public bool IsAudioSourceType( AudioSource obj )
    {
        System.Type dataType = obj.GetType();
        if ( dataType == typeof( AudioSource ) )
            return true;

        return false;
    }

    /// <summary>
    /// Returns null when SetAudioSource refuses the name because it is empty, its category is
    /// switched off, or it cannot be found. On success the source also stays in asTarget.
    /// </summary>
    public AudioSource GetAudioSource( string szSoundName )
    {
        if ( SetAudioSource( szSoundName ) )
            return asTarget;

        return null;
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 설정
    /// </summary>
    /// <param name="ObjectName"> 사운드 객체 이름 </param>
    private bool SetAudioSource( string ObjectName )
    {
        // Resolution order is: reject empty names, reject names whose category is switched off in
        // options, reuse asTarget if it already has this name, take the soundList entry, and
        // finally instantiate Prefabs/zSound plus the name. A true result always leaves the source
        // in asTarget.
        if ( null == ObjectName || string.Empty == ObjectName  )
            return false;

        COptionControl control_option = (COptionControl)( (CClient)CSingleton<CClient>.Instance ).Control( EControlID.CI_OPTION_CONTROL );
        if ( COptionControl.E_SOUND.SOUND_OFF == control_option.ESound )
        {
            // With BGM sound off, any name containing one of these seven casings of bgm is
            // refused. Play calls for such names then do nothing, and IsPlaying reports false.
            if ( ObjectName.Contains( "bgm" )
            || ObjectName.Contains( "Bgm" )
            || ObjectName.Contains( "BGm" )
            || ObjectName.Contains( "BGM" )
            || ObjectName.Contains( "bGM" )
            || ObjectName.Contains( "bgM" )
            || ObjectName.Contains( "bGm" ) )
                return false;
        }

        if ( COptionControl.E_FX.FX_OFF == control_option.EFx )
        {
            // With FX off, names containing fx in any of its four casings are refused in the same
            // way.
            if ( ObjectName.Contains( "fx" )
            || ObjectName.Contains( "Fx" )
            || ObjectName.Contains( "fX" )
            || ObjectName.Contains( "FX" ) )
                return false;
        }

        // The option checks come before this cache hit, so a source stays blocked even if it was
        // resolved before its category was switched off.
        if ( null != asTarget && asTarget.name == ObjectName )
            return true;

        asTarget = null;

        // An entry that compares equal to null, as a destroyed Unity object does, is removed here
        // and then reloaded from its prefab below.
        if ( soundList.ContainsKey( ObjectName ) )
        {
            asTarget = soundList[ObjectName];

            if ( null == asTarget )
                soundList.Remove( ObjectName );
            else
                return true;
        }

        // This is the fallback for names with no registered source. The instantiated object is not
        // marked DontDestroyOnLoad here, unlike the root prefab.
        UnityEngine.Object pfbFile = ResourceSwitcher.Load( "Prefabs/zSound/" + ObjectName );
        if ( pfbFile == null )
            return false;

        GameObject goFile = (GameObject)GameObject.Instantiate( pfbFile );
        AudioSource audiosource = (AudioSource)goFile.GetComponent( typeof( AudioSource ) );

        if ( null == audiosource )
            return false;

        // 띄어쓰기 문제
        audiosource.name = ObjectName;

        // Unity names instantiated copies with a (Clone) suffix. Renaming to the requested name
        // keeps the asTarget name comparison and the substring category checks working for sources
        // loaded this way.
        soundList.Add( ObjectName, audiosource );
        

        if ( soundList.ContainsKey( ObjectName ) )
        {
            asTarget = soundList[ObjectName];
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike Play, a name that SetAudioSource refuses is tried again from Prefabs/FX when it is
    /// not already in soundList, including a name refused by the option switches. A registered name
    /// that is refused just returns.
    /// </summary>
    public void AudioSourceSinglePlay( string SoundName )
    {
        if ( null == SoundName
            || SoundName == string.Empty )
            return;

        if ( !SetAudioSource( SoundName ) )
        {
            if ( soundList.ContainsKey( SoundName ) )
                return;

            UnityEngine.Object pfbFile = ResourceSwitcher.Load( "Prefabs/FX/" + SoundName );
            if ( pfbFile == null )
                return;

            GameObject goFile = (GameObject)GameObject.Instantiate( pfbFile );
            AudioSource audiosource = (AudioSource)goFile.GetComponent( typeof( AudioSource ) );

            if ( null == audiosource )
                return;

            audiosource.name = SoundName;
            soundList.Add( SoundName, audiosource );

            if ( soundList.ContainsKey( SoundName ) )
            {
                asTarget = soundList[SoundName];
            }
        }

        // On success, either path leaves the source in asTarget. It is activated before Play
        // because Unity does not play an AudioSource on an inactive GameObject.
        asTarget.gameObject.SetActive( true );
        asTarget.Play();
    }

    /// <summary>
    /// Returns false for names that are unresolved or refused, so a switched-off BGM always reads
    /// as not playing; the BGM rotation methods act on this result.
    /// </summary>
    public bool IsPlaying( string ObjectName )
    {
        
        if ( !SetAudioSource( ObjectName ) )
            return false;

        return asTarget.isPlaying;
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드의 길이를 가져온다.
    /// </summary>
    /// <param name="ObjectName"> 사운드 이름 </param>
    public float GetSoundLength( string ObjectName )
    {
        // Returns the length in seconds of the resolved source's clip, or 0 when the name cannot
        // be resolved or is refused.
        if ( !SetAudioSource( ObjectName ) )
            return 0.0f;

        return asTarget.clip.length;
    }

    public void StopBcast()
    {
        // The keys are copied first because Stop goes through SetAudioSource, which can remove a
        // destroyed entry or add a reloaded one. Changing soundList while enumerating its live
        // Keys would throw.
        foreach ( string key in new List<string>( soundList.Keys ) )
        {
            if ( key.Contains( "bcast" ) || key.Contains( "bcomm" ) )
            {
                Stop( key );
            }
        }
    }

    public bool IsBcastPlaying()
    {
        // Uses the same key copy as StopBcast, since IsPlaying can also change soundList. It
        // returns at the first broadcast source found playing.
        foreach ( string key in new List<string>( soundList.Keys ) )
        {
            if ( key.Contains( "bcast" ) || key.Contains( "bcomm" ) )
            {
                if ( true == IsPlaying( key ) )
                    return true;
            }
        }

        return false;
    }
    /// <summary>
    /// [COMMENT]
    /// 사운드 재생
    /// </summary>
    /// <param name="ObjectName"> 재생할 사운드 객체 이름 </param>
    public void Play( string ObjectName )
    {
        // SaveLastBGM_fan runs first because its Stop call clears asTarget. Resolving afterwards
        // leaves asTarget pointing at the sound about to play.
        SaveLastBGM_fan( ObjectName );

        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }



        asTarget.gameObject.SetActive( true );
        asTarget.Play();
    }

    /// <summary>
    /// When isPlaying is true, a sound that is already playing is left alone instead of restarting.
    /// Otherwise it defers to Play(string), which resolves the name again and records it through
    /// SaveLastBGM_fan.
    /// </summary>
    public void Play( string ObjectName, bool isPlaying )
    {
        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        if ( isPlaying && asTarget.isPlaying )
            return;

        Play( ObjectName );
    }

    
    /// <summary>
    /// Follows the same steps as Play(string); the BGM rotation methods use this one.
    /// </summary>
    public void PlayBGM( string ObjectName )
    {
        SaveLastBGM_fan( ObjectName );

        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        asTarget.gameObject.SetActive( true );
        asTarget.Play();
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 지연 재생
    /// </summary>
    /// <param name="ObjectName"> 재생할 사운드 객체 이름 </param>
    /// <param name="second"> 재생까지 딜레이 시간(초) </param>
    public void Play( string ObjectName, float second )
    {
        // The name is resolved now only to check that it can be played. SaveLastBGM_fan already
        // stops the previous music or fanfare at queue time, and the sound itself starts later
        // from Update.
        SaveLastBGM_fan( ObjectName );
        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        CDelaySound delayData = new CDelaySound();

        delayData.SoundName = ObjectName;
        delayData.Time = second + Time.time;

        delaySoundList.Add( delayData );
    }

    public void Pause( string ObjectName )
    {
        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        // Pausing leaves asTarget set, unlike Stop.
        asTarget.Pause();
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 정지
    /// </summary>
    /// <param name="ObjectName"> 사운드 객체 이름 </param>
    public void Stop( string ObjectName )
    {
        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        asTarget.Stop();
        // Clearing the cache after stopping makes the next call resolve through soundList again.
        asTarget = null;
    }
    /// <summary>
    /// Stops the name SaveLastBGM_fan last recorded as music. It does nothing while none is
    /// recorded or while BGM is switched off, because SetAudioSource refuses then.
    /// </summary>
    public void StopLastBGM()
    {
        if ( !SetAudioSource( lastsaveBGM ) )
        {
            return;
        }

        asTarget.Stop();
        asTarget = null;
    }

    /// <summary>
    /// Same as StopLastBGM for the recorded fanfare or ambience name.
    /// </summary>
    public void StopLastFan()
    {
        if (!SetAudioSource(lastsaveFan))
        {
            return;
        }

        asTarget.Stop();
        asTarget = null;
    }

    /// <summary>
    /// [COMMENT]
    /// 반복없이 짧게 사운드 재생
    /// </summary>
    /// <param name="ObjectName"> 재생하는 사운드 객체 이름 </param>
    public void PlayOneShot( string ObjectName )
    {
        SaveLastBGM_fan( ObjectName );

        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        // PlayOneShot layers the source's own clip over anything the source is already playing
        // rather than restarting it.
        asTarget.PlayOneShot( asTarget.clip );
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 출력
    /// </summary>
    /// <param name="ObjectName"> 출력할 사운드 객체 이름 </param>
    /// <param name="position"> 출력 위치 </param>
    public void PlayClipAtPoint( string ObjectName, Vector3 position )
    {
        SaveLastBGM_fan( ObjectName );

        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        // Unity plays the clip from a temporary source at the given position. Only the clip is
        // taken from the registered source, so that source's volume and mute settings are not
        // carried over.
        AudioSource.PlayClipAtPoint( asTarget.clip, position );
    }

    /// <summary>
    /// [COMMENT]
    /// 사운드 출력
    /// </summary>
    /// <param name="ObjectName"> 출력할 사운드 객체 이름 </param>
    /// <param name="position"> 출력 위치 </param>
    /// <param name="volume"> 출력 볼륨 </param>
    public void PlayClipAtPoint( string ObjectName, Vector3 position, float volume )
    {
        SaveLastBGM_fan( ObjectName );

        if ( !SetAudioSource( ObjectName ) )
        {
            return;
        }

        // Same as the overload above, with an explicit volume for the temporary source.
        AudioSource.PlayClipAtPoint( asTarget.clip, position, volume );
    }

    /// <summary>
    /// Groups names by prefix. BGM and N_BGM names share the music slot, and fan, ENV, che and sig
    /// names share the fanfare slot. Each new name stops the one recorded before it in its group.
    /// For example, playing BGM_b after BGM_a stops BGM_a and records BGM_b. Stop also clears
    /// asTarget, which is why callers resolve their own name after this returns.
    /// </summary>
    private void SaveLastBGM_fan( string ObjectName )
    {
        if ( string.IsNullOrEmpty( ObjectName ) )
            return;

        if ( ObjectName.StartsWith( "BGM" ) || ObjectName.StartsWith( "N_BGM" ) )
        {
            Stop( lastsaveBGM );
            lastsaveBGM = ObjectName;
        }
        else if (ObjectName.StartsWith("fan") || ObjectName.StartsWith("ENV") ||
                ObjectName.StartsWith("fan") || ObjectName.StartsWith("ENV") ||
                ObjectName.StartsWith("che") ||ObjectName.StartsWith("sig"))
        {
            Stop(lastsaveFan);
            lastsaveFan = ObjectName;
        }
    }

    /// <summary>
    /// Applies to every registered source regardless of category; sources registered later keep
    /// their own mute state.
    /// </summary>
    public void SoundMute( bool bMute )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            v.mute = bMute;
        }
    }

    /// <summary>
    /// Matches only the uppercase BGM substring, whereas BGMMute accepts seven casings.
    /// </summary>
    public void BGMVolume( float vol )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;
            if ( v.name.Contains( "BGM" ) )
            {
                v.volume = vol;
            }
        }
    }

    public void BGMMute( bool bMute )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;
            if ( v.name.Contains( "bgm" )
            || v.name.Contains( "Bgm" )
            || v.name.Contains( "BGm" )
            || v.name.Contains( "BGM" )
            || v.name.Contains( "bGM" )
            || v.name.Contains( "bgM" )
            || v.name.Contains( "bGm" ) )
            {
                v.mute = bMute;
            }
        }
    }

    public void FXMute( bool bMute )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "fx" )
            || v.name.Contains( "Fx" )
            || v.name.Contains( "fX" )
            || v.name.Contains( "FX" ) )
            {
                v.mute = bMute;
            }
        }
    }

    /// <summary>
    /// Only the fx and Fx casings get the volume. Names that also contain running get 30 percent of
    /// it, so a vol of 0.8 sets 0.24 on them.
    /// </summary>
    public void FXVolume( float vol )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "fx" )
                || v.name.Contains( "Fx" )
            )
            {
                if (v.name.Contains("running"))
                    v.volume = vol * 0.3f;
                else
                    v.volume = vol;
            }
        }
    }

    /// <summary>
    /// Broadcast sources are those whose names contain bcast or bcomm, the same test used by
    /// StopBcast and BroadCastVolume.
    /// </summary>
    public void BroadCastMute( bool bMute )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "bcast" )
            || v.name.Contains( "bcomm" ) )
            {
                v.mute = bMute;
            }
        }
    }

    /// <summary>
    /// Matches only the uppercase ENV substring in the source name.
    /// </summary>
    public void ENVVolume( float vol )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "ENV" ) )
            {
                v.volume = vol;
            }
        }
    }

    public void BroadCastVolume( float vol )
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "bcast" )
            || v.name.Contains( "bcomm" ) )
            {
                v.volume = vol;
            }
        }
    }

    /// <summary>
    /// When the current main track is not playing, this moves to the next name in STR_BGM_MAIN,
    /// wrapping from the last to the first, and plays it. With three tracks and mainBGM at index 2,
    /// the step wraps to index 0. A name not found in the array leaves nothing played. Because
    /// IsPlaying is false while BGM is off, the cursor then advances on each call without any
    /// sound.
    /// </summary>
    public void UpdateMainBGM()
    {
        if ( !IsPlaying( mainBGM ) )
        {
            for ( int i = 0; i < CDefine.STR_BGM_MAIN.Length; i++ )
            {
                if ( CDefine.STR_BGM_MAIN[i] == mainBGM )
                {
                    if ( CDefine.STR_BGM_MAIN.Length - 1 == i )
                    {
                        mainBGM = CDefine.STR_BGM_MAIN[0];
                    }
                    else
                    {
                        mainBGM = CDefine.STR_BGM_MAIN[i + 1];
                    }

                    PlayBGM( mainBGM );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Title rotation, stepping through STR_BGM_TITLE by the same wrap-around rule as
    /// UpdateMainBGM.
    /// </summary>
    public void UpdateTitleBGM()
    {
        if ( !IsPlaying( LobbyBGM ) )
        {
            for ( int i = 0; i < CDefine.STR_BGM_TITLE.Length; i++ )
            {
                if ( CDefine.STR_BGM_TITLE[i] == LobbyBGM )
                {
                    if ( CDefine.STR_BGM_TITLE.Length - 1 == i )
                    {
                        LobbyBGM = CDefine.STR_BGM_TITLE[0];
                    }
                    else
                    {
                        LobbyBGM = CDefine.STR_BGM_TITLE[i + 1];
                    }

                    PlayBGM( LobbyBGM );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Steps through the current stage's map track list. When no track is set, it picks one at
    /// random and, in the same call, advances to the one after it. With four tracks, a random pick
    /// of 3 wraps and plays track 0.
    /// </summary>
    public void UpdateGamePlayBGM()
    {
        if ( !IsPlaying( gamePlayBgm ) )
        {
            CMapControl pMapControl = (CMapControl)( (CClient)CSingleton<CClient>.Instance ).Control( EControlID.CI_MAP_CONTROL );

            stMapInfo mapInfo = pMapControl.GetMapInfo( ( (CClient)CSingleton<CClient>.Instance ).GameMode.m_nStageID );

            if ( gamePlayBgm == string.Empty )
                gamePlayBgm = mapInfo.lstBgm[Random.Range( 0, mapInfo.lstBgm.Count )];
            for ( int i = 0; i < mapInfo.lstBgm.Count; i++ )
            {
                if ( mapInfo.lstBgm[i] == gamePlayBgm )
                {
                    if ( mapInfo.lstBgm.Count - 1 == i )
                    {
                        gamePlayBgm = mapInfo.lstBgm[0];
                    }
                    else
                    {
                        gamePlayBgm = mapInfo.lstBgm[i + 1];
                    }

                    PlayBGM( gamePlayBgm );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Result rotation, stepping through STR_BGM_RESULT by the same wrap-around rule as
    /// UpdateMainBGM.
    /// </summary>
    public void UpdateResultBGM()
    {
        if ( !IsPlaying( ResultBGM ) )
        {
            for ( int i = 0; i < CDefine.STR_BGM_RESULT.Length; i++ )
            {
                if ( CDefine.STR_BGM_RESULT[i] == ResultBGM )
                {
                    if ( CDefine.STR_BGM_RESULT.Length - 1 == i )
                    {
                        ResultBGM = CDefine.STR_BGM_RESULT[0];
                    }
                    else
                    {
                        ResultBGM = CDefine.STR_BGM_RESULT[i + 1];
                    }

                    PlayBGM( ResultBGM );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops music, ENV and fan sources by case-sensitive substring. It does not change lastsaveBGM
    /// or lastsaveFan, so the next SaveLastBGM_fan still stops the recorded names.
    /// </summary>
    public void StopCheerAll()
    {
        foreach ( AudioSource v in soundList.Values )
        {
            if ( null == v )
                continue;

            if ( v.name.Contains( "BGM" )
            || v.name.Contains( "ENV" )
            || v.name.Contains( "fan" ) )
            {
                v.Stop();
            }
        }
    }

    /// <summary>
    /// Returns the sound name for a table row and action key, or an empty string when the index or
    /// key is absent. SetAudioSource refuses an empty name, so passing that result to a play method
    /// plays nothing.
    /// </summary>
    public string GetMotionSound(int nIndex, string szKey)
    {
        if ( false == sound_table.ContainsKey( nIndex ) )
            return string.Empty;

        if ( false == sound_table[nIndex].dicSoundInfo.ContainsKey(szKey) )
            return string.Empty;

        return sound_table[nIndex].dicSoundInfo[szKey];
    }
    /// <summary>
    /// The patch screen while it runs (set in its Awake).
    /// </summary>
    public CPatchUI m_patch_ui;


    /// <summary>
    /// Name of the last fanfare played; cleared when a game is set up.
    /// </summary>
    public string m_strLastPlayFan = string.Empty;
}
