using UnityEngine;
using GameServer;

/// <summary>
/// 게임의 설정을 관리하는 쿨래스.
/// 설정 변수를 관리하며 각각의 변화에 맞는 부분을 다르게 연결시켜줌.
/// </summary>
public class COptionControl : CControl
{

    /// <summary>
    /// Stored ordinal order matters: SetControlInning advances by ++ and wraps at
    /// MAX_CONTROL_INNING, so a new member inserted before MAX joins the cycle, and SetOption needs
    /// a matching label case.
    /// </summary>
    public enum E_CONTROL_INNING    // 경기의 한 회를 결정 {경기의 회수는 각각의 스테이지 회수} {baseball에서는 inning은 초 , 말을 나눈 양}
    {
        CONTROL_INNING_3,        //MAX : 3이닝
        CONTROL_INNING_6,        //MAX : 6이닝
        CONTROL_INNING_9,        //MAX : 9이닝  : 경기는 9회 승부가 일반적

        MAX_CONTROL_INNING,
    }

    /// <summary>
    /// Like the other ON/OFF enums here, ON is 0 so a default-initialized value reads as on; the
    /// Set* toggles rely on ON, OFF, MAX staying in that order.
    /// </summary>
    public enum E_HAPTIC    // 진동에 대하여
    {
        HAPTIC_ON,    //ON
        HAPTIC_OFF,    //OFF
        MAX_HAPTIC,
    }

    public enum E_BROAD_CAST    // 중계 방송 유무
    {
        BROAD_CAST_ON,    //ON
        BROAD_CAST_OFF,    //OFF
        MAX_BROAD_CAST,
    }

    /// <summary>
    /// The order SLOW, NORMAL, FAST is the cycle order of SetMessageSpeed and maps to update
    /// periods 4.0, 2.0 and 0.0 there.
    /// </summary>
    public enum E_MESSAGE_SPEED // 대화창 스피드
    {
        MESSAGE_SPEED_SLOW,    //느림
        MESSAGE_SPEED_NORMAL,    //보통
        MESSAGE_SPEED_FAST,    //빠름
        MAX_MESSAGE_SPEED,
    }

    public enum E_SOUND    // 시스템 사운드 ON,OFF
    {
        SOUND_ON,    //ON, 시스템에서 ON : Control에서 따로 관리
        SOUND_OFF,    //OFF, 시스템에서 OFF : Control에서 따로 관리

        MAX_SOUND,
    }

    public enum E_FX    // 게임내 사운드(음악,효과음) ON,OFF
    {
        FX_ON,    //ON, 게임내에서 ON : Control에서 따로 관리
        FX_OFF,    //OFF, 게임내에서 OFF : Control에서 따로 관리

        MAX_FX,
    }

    public enum E_MESSAGE    //메세지에 대하여
    {
        MESSAGE_ON,    //ON
        MESSAGE_OFF,    //OFF
        MAX_MESSAGE,
    }

    public enum E_PRESENT    //선물에 대하여
    {
        PRESENT_ON,    //ON
        PRESENT_OFF,    //OFF
        MAX_PRESENT,
    }

    /// <summary>
    /// No MAX member, so nothing here cycles this value; it is only assigned through EGraphic and
    /// applied by SetGraphic.
    /// </summary>
    public enum E_GRAPHIC //그래픽 품질
    {
        GRAPHIC_HIGH,    //HIGH
        GRAPHIC_NORMAL,    //NORMAL
        GRAPHIC_LOW,    //LOW
    }
    public enum E_VIBRATE
    {
        VIBRATE_ON,
        VIBRATE_OFF,
        MAX_VIBRATE
    }
    /// <summary>
    /// The only lower-case enum and without a MAX member; it is read and written only through
    /// EBattleInvite.
    /// </summary>
    public enum e_BattleInvite
    {
        on,
        off
    }

    public enum E_ALARM
    {
        ALARM_ON,
        ALARM_OFF,
        MAX_ALARM
    }

    /// <summary>
    /// These defaults hold until a setter runs; SetOption shows them as is when the options window
    /// opens.
    /// </summary>
    E_CONTROL_INNING m_eEControlInning = E_CONTROL_INNING.CONTROL_INNING_3;     //경기당 이닝수
    E_HAPTIC m_eEHaptic = E_HAPTIC.HAPTIC_ON;                                //진동 여부
    E_BROAD_CAST m_eEBroadcast = E_BROAD_CAST.BROAD_CAST_ON;                //중계방송 여부
    E_MESSAGE_SPEED m_eEMessageSpeed = E_MESSAGE_SPEED.MESSAGE_SPEED_NORMAL;    //대화창 넘어가는 속도
    E_SOUND m_esSound = E_SOUND.SOUND_ON;                                    //사운드 ON,OFF
    E_FX m_efxFx = E_FX.FX_ON;                                                //게임내 효과음 ON,OFF
    E_MESSAGE m_emMessage = E_MESSAGE.MESSAGE_ON;                            //메세지 여부
    E_PRESENT m_ePresent = E_PRESENT.PRESENT_ON;                            //선물 여부
    E_GRAPHIC m_eGraphic = E_GRAPHIC.GRAPHIC_NORMAL;                        //그래픽 상태 HIGH,NORMAL, LOW
    E_VIBRATE m_eVibrate = E_VIBRATE.VIBRATE_ON;
    E_ALARM m_eAlarm = E_ALARM.ALARM_ON;
    e_BattleInvite m_eBattleInvite = e_BattleInvite.on;

    /// <summary>
    /// BGM사운드 크기.
    /// 0~1.0f
    /// </summary>
    private float BGMVolume = 0.5f;

    /// <summary>
    /// 이팩트(FX) 사운드 크기.
    /// 0~1.0f
    /// </summary>
    private float FXVolume = 1.0f;

    /// <summary>
    /// 음성 사운드 크기.
    /// 0~1.0f
    /// </summary>
    private float VoiceVolume = 0.5f;

    /// <summary>
    /// 튜토리얼용 음성 사운드 크기.
    /// 0~1.0f
    /// </summary>
    private float TutorialVoiceVolume = 0.5f;
	
    public bool bFPSShow = false;
    public bool bFPSMode = false;

    /// <summary>
    /// 확정 플래그 대사 번호.
    /// </summary>
    private string TutorialVoiceNumber = string.Empty;

    /// <summary>
    /// 생성자 : 컨트롤러 아이디를 부여
    /// </summary>
    public COptionControl(EControlID a_CID, float a_fFrame) : base(a_CID, a_fFrame) { }

    /// <summary>
    /// 컨트롤러 파괴
    /// </summary>
    public override void OnDestroy()
    {

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {

    }

    /// <summary>
    /// 데이터 로드
    /// </summary>
    public override void LoadFromFile()
    {
        // Nothing is read here, but the client's load counter must still be bumped or the
        // control's load would never count as complete.
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /// <summary>
    /// 업데이트
    /// </summary>
    public override void Update()
    {

    }

    /// <summary>
    /// 볼륨 재조정을 위해 사용.
    /// </summary>
    public void InitVolume()
    {

    }

    /// <summary>
    /// 설정창이 열렸을때 실제 설정 값의 반영
    /// </summary>
    public void SetOption()
    {
        // Only pushes current values into labels; nothing changes. A value without a case, such as
        // a MAX_* sentinel, leaves the label untouched.
        switch (m_eEControlInning)
        {
            case E_CONTROL_INNING.CONTROL_INNING_3:
                UIHelper.EditUILabelText("txt_inning", "3이닝", null);
                break;
            case E_CONTROL_INNING.CONTROL_INNING_6:
                UIHelper.EditUILabelText("txt_inning", "6이닝", null);
                break;
            case E_CONTROL_INNING.CONTROL_INNING_9:
                UIHelper.EditUILabelText("txt_inning", "9이닝", null);
                break;
        }

        switch (m_eEHaptic)
        {
            case E_HAPTIC.HAPTIC_ON:
                UIHelper.EditUILabelText("txt_vibration", "켜짐", null);
                break;
            case E_HAPTIC.HAPTIC_OFF:
                UIHelper.EditUILabelText("txt_vibration", "꺼짐", null);
                break;
        }

        switch (m_eEBroadcast)
        {
            case E_BROAD_CAST.BROAD_CAST_ON:
                UIHelper.EditUILabelText("txt_broadcast", "켜짐", null);
                break;
            case E_BROAD_CAST.BROAD_CAST_OFF:
                UIHelper.EditUILabelText("txt_broadcast", "꺼짐", null);
                break;
        }

        // This label's UI name differs from the txt_* pattern of the others; keep it matched to
        // the UI object.
        switch (m_eEMessageSpeed)
        {
            case E_MESSAGE_SPEED.MESSAGE_SPEED_SLOW:
                UIHelper.EditUILabelText("Btt_option_speed", "느림", null);
                break;
            case E_MESSAGE_SPEED.MESSAGE_SPEED_NORMAL:
                UIHelper.EditUILabelText("Btt_option_speed", "보통", null);
                break;
            case E_MESSAGE_SPEED.MESSAGE_SPEED_FAST:
                UIHelper.EditUILabelText("Btt_option_speed", "빠름", null);
                break;
        }

        switch (m_esSound)
        {
            case E_SOUND.SOUND_ON:
                UIHelper.EditUILabelText("txt_sound", "켜짐", null);
                break;
            case E_SOUND.SOUND_OFF:
                UIHelper.EditUILabelText("txt_sound", "꺼짐", null);
                break;
        }

        switch (m_emMessage)
        {
            case E_MESSAGE.MESSAGE_ON:
                UIHelper.EditUILabelText("txt_message", "켜짐", null);
                break;
            case E_MESSAGE.MESSAGE_OFF:
                UIHelper.EditUILabelText("txt_message", "꺼짐", null);
                break;
        }

        switch (m_ePresent)
        {
            case E_PRESENT.PRESENT_ON:
                UIHelper.EditUILabelText("txt_present", "받기", null);
                break;
            case E_PRESENT.PRESENT_OFF:
                UIHelper.EditUILabelText("txt_present", "안받기", null);
                break;
        }
    }

    /// <summary>
    /// 경기 이닝수의 조절
    /// </summary>
    public void SetControlInning()
    {
        // Cycles 3 -> 6 -> 9 -> 3 innings. The wrap test must compare with MAX_CONTROL_INNING
        // after the increment, or the sentinel would be stored.
        m_eEControlInning++;
        if (m_eEControlInning == E_CONTROL_INNING.MAX_CONTROL_INNING)
            m_eEControlInning = E_CONTROL_INNING.CONTROL_INNING_3;
    }

    /// <summary>
    /// 진동 여부
    /// </summary>
    public void SetHaptic()
    {
        m_eEHaptic++;
        if (m_eEHaptic == E_HAPTIC.MAX_HAPTIC)
            m_eEHaptic = E_HAPTIC.HAPTIC_ON;
    }

    /// <summary>
    /// 중계 방송 여부
    /// </summary>
    public void SetBroadCast()
    {
        m_eEBroadcast++;
        if (m_eEBroadcast == E_BROAD_CAST.MAX_BROAD_CAST)
            m_eEBroadcast = E_BROAD_CAST.BROAD_CAST_ON;
        // The broadcast toggle also calls the volume refresh hook, unlike the other toggles.
        InitVolume();
    }

    /// <summary>
    /// 경기중의 대화창 속도.
    /// </summary>
    public void SetMessageSpeed()
    {
        // Cycles SLOW -> NORMAL -> FAST -> SLOW, then pushes the matching period to the event
        // control at once.
        m_eEMessageSpeed++;
        if (m_eEMessageSpeed == E_MESSAGE_SPEED.MAX_MESSAGE_SPEED)
            m_eEMessageSpeed = E_MESSAGE_SPEED.MESSAGE_SPEED_SLOW;

        // The cast assumes the control registered under CI_EVENT_CONTROL is a CEventControl; a
        // different type throws InvalidCastException.
        CEventControl eventControl = (CEventControl)CSingleton<CClient>.Instance.Control(EControlID.CI_EVENT_CONTROL);
        switch (m_eEMessageSpeed)
        {
            case E_MESSAGE_SPEED.MESSAGE_SPEED_SLOW:
                eventControl.SetMessageUpdatePeriod(4.0f);
                break;
            case E_MESSAGE_SPEED.MESSAGE_SPEED_NORMAL:
                eventControl.SetMessageUpdatePeriod(2.0f);
                break;
            case E_MESSAGE_SPEED.MESSAGE_SPEED_FAST:
                // FAST uses a period of 0, so messages advance with no wait between them.
                eventControl.SetMessageUpdatePeriod(0.0f);
                break;
        }
    }

    /// <summary>
    /// 그래픽 품질 설정
    /// </summary>
    public void SetGraphic()
    {
        // Applies the stored grade; it does not toggle. HIGH and NORMAL differ only in fog; LOW
        // also drops to quality level 0, halves texture resolution, disables anisotropic
        // filtering, uses CloseFit shadows and halves the particle raycast budget.
        switch (m_eGraphic)
        {
            case E_GRAPHIC.GRAPHIC_HIGH:
                // SetQualityLevel comes first because it loads that level's presets; the fields
                // set after it override those presets, and reordering would lose them.
                QualitySettings.SetQualityLevel(3);
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 256;
                RenderSettings.fog = true;
                break;
            case E_GRAPHIC.GRAPHIC_NORMAL:
                QualitySettings.SetQualityLevel(3);
                QualitySettings.pixelLightCount = 1;
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.StableFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 256;
                // Fog is a RenderSettings value, not a QualitySettings one, so the quality level
                // call above does not reset it.
                RenderSettings.fog = false;
                break;
            case E_GRAPHIC.GRAPHIC_LOW:
                QualitySettings.SetQualityLevel(0);
                QualitySettings.pixelLightCount = 1;
                // A texture limit of 1 skips the top mip, so a 1024 texture renders at 512.
                QualitySettings.masterTextureLimit = 1;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.softVegetation = false;
                QualitySettings.shadowProjection = ShadowProjection.CloseFit;
                QualitySettings.shadowCascades = 0;
                QualitySettings.shadowDistance = 0.0f;
                QualitySettings.blendWeights = BlendWeights.FourBones;
                QualitySettings.vSyncCount = 0;
                QualitySettings.lodBias = 1.0f;
                QualitySettings.maximumLODLevel = 0;
                QualitySettings.particleRaycastBudget = 128;
                RenderSettings.fog = false;
                break;
        }
    }

    /// <summary>
    /// 사운드 ON,OFF
    /// </summary>
    public void SetSound()
    {
        // Only BGM mute follows this flag; the FX channel is driven by SetFX.
        CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SOUND_CONTROL);
        switch (m_esSound)
        {
            case E_SOUND.SOUND_ON:
                // Applies the stored value without toggling it; the ESound setter is what changes
                // it.
                soundControl.BGMMute(false);
                break;
            case E_SOUND.SOUND_OFF:
                soundControl.BGMMute(true);
                break;
        }
    }

    /// <summary>
    /// 게임 내 효과음 ON,OFF
    /// </summary>
    public void SetFX()
    {
        CSoundControl soundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SOUND_CONTROL);
        switch (m_efxFx)
        {
            case E_FX.FX_ON:
                soundControl.FXMute(false);
                break;
            case E_FX.FX_OFF:
                soundControl.FXMute(true);
                break;
        }
    }

    /// <summary>
    /// 메세지
    /// </summary>
    public void SetMessage()
    {
        m_emMessage++;
        if (m_emMessage == E_MESSAGE.MAX_MESSAGE)
            m_emMessage = E_MESSAGE.MESSAGE_ON;
    }

    /// <summary>
    /// 선물수락 여부
    /// </summary>
    public void SetPresent()
    {
        m_ePresent++;
        if (m_ePresent == E_PRESENT.MAX_PRESENT)
            m_ePresent = E_PRESENT.PRESENT_ON;
    }

    /// <summary>
    /// 배경음의 볼륨 조절. 0.0~1.0
    /// </summary>
    /// <param name="_fBGMVolume"></param>
    public void SetBGMVolume(float _fBGMVolume)
    {
        // Stored as given with no clamp; callers are expected to pass 0.0 to 1.0.
        BGMVolume = _fBGMVolume;
        InitVolume();
    }

    /// <summary>
    /// 이펙트 음의 볼륨 조절. 0.0~1.0
    /// </summary>
    /// <param name="_fFXVolume"></param>
    public void SetFXVolume(float _fFXVolume)
    {
        FXVolume = _fFXVolume;
        InitVolume();
    }

    /// <value>Getter : 이닝수의 반환, Setter : 이닝수의 설정</value>
    public E_CONTROL_INNING EControlInning
    {
        get { return m_eEControlInning; }
        set { m_eEControlInning = value; }
    }

    /// <value>Getter : 진동 여부의 반환, Setter : 진동 여부의 설정</value>
    public E_HAPTIC EHaptic
    {
        get { return m_eEHaptic; }
        set { m_eEHaptic = value; }
    }

    /// <value>Getter : 중계 방송의 여부 반환, Setter : 중계 방송의 여부 설정</value>
    public E_BROAD_CAST EBroadcast
    {
        get { return m_eEBroadcast; }
        set { m_eEBroadcast = value; }
    }

    /// <value>Getter : 대화창 속도 반환, Setter : 대화창 속도 설정</value>
    public E_MESSAGE_SPEED EMessageSpeed
    {
        get { return m_eEMessageSpeed; }
        set { m_eEMessageSpeed = value; }
    }

    /// <value>Getter : 사운드 여부 반환, Setter : 사운드 여부 설정</value>
    public E_SOUND ESound
    {
        get { return m_esSound; }
        set
        {
            m_esSound = value;
            // Writing ESound also mirrors the state to the global UI flag, so set through the
            // property, not the field, to keep both in step.
            CSingleton<CGlobalUI>.Instance.IsSoundOn = m_esSound == E_SOUND.SOUND_ON ? true : false;
        }
    }

    /// <value>Getter : 효과음 여부 반환, Setter : 효과음 여부 설정</value>
    public E_FX EFx
    {
        get { return m_efxFx; }
        set
        {
            m_efxFx = value;
            // Same mirroring as ESound, for the effects flag.
            CSingleton<CGlobalUI>.Instance.IsFXOn = m_efxFx == E_FX.FX_ON ? true : false;
        }
    }

    /// <value>Getter : 메세지 여부 반환, Setter : 메세지 여부 설정</value>
    public E_MESSAGE EMessage
    {
        get { return m_emMessage; }
        set { m_emMessage = value; }
    }

    /// <value>Getter : 선물 여부 반환, Setter : 선물 여부 설정</value>
    public E_PRESENT EPresent
    {
        get { return m_ePresent; }
        set { m_ePresent = value; }
    }

    /// <value>Getter : 그래픽 품질 반환, Setter : 그래픽 품질 설정</value>
    public E_GRAPHIC EGraphic
    {
        get { return m_eGraphic; }
        set { m_eGraphic = value; }
    }

    /// <summary>
    /// BGM의 소리 크기 반환, 소리 크기 설정
    /// </summary>
    public float EBGMVolume
    {
        get { return BGMVolume; }
        // Unlike SetBGMVolume, this setter skips the volume refresh hook.
        set { BGMVolume = value; }
    }

    /// <summary>
    /// 이펙트의 소리 크기 반환, 소리 크기 설정
    /// </summary>
    public float EFXVolume
    {
        get { return FXVolume; }
        // Unlike SetFXVolume, this setter skips the volume refresh hook.
        set { FXVolume = value; }
    }

    /// <summary>
    /// 목소리의 소리 크기 반환, 소리 크기 설정
    /// </summary>
    public float EVoiceVolume
    {
        get { return VoiceVolume; }
        set { VoiceVolume = value; }
    }

    /// <summary>
    /// 튜토리얼용 목소리의 소리 크기 반환, 소리 크기 설정
    /// </summary>
    public float ETutorialVoiceVolume
    {
        get { return TutorialVoiceVolume; }
        set { TutorialVoiceVolume = value; }
    }

    /// <summary>
    /// 알리미 설정 반환 및 설정.
    /// </summary>
    public E_ALARM EAlarm
    {
        get { return m_eAlarm; }
        set { m_eAlarm = value; }
    }

    /// <summary>
    /// 대전 초대 설정 반환 및 설정.
    /// </summary>
    public e_BattleInvite EBattleInvite
    {
        get { return m_eBattleInvite; }
        set { m_eBattleInvite = value; }
    }

    /// <value>Getter, Setter : 진동 여부</value>
    public E_VIBRATE EVibrate
    {
        get { return m_eVibrate; }
        set { m_eVibrate = value; }
    }

    /// <summary>
    /// 대사 번호 반환, 대사 번호 설정.
    /// </summary>
    public string ETutorialVoiceNumber
    {
        get { return TutorialVoiceNumber; }
        set { TutorialVoiceNumber = value; }
    }

    /// <summary>
    /// Saved language name, such as "English"; empty until chosen, and CLocalization then uses the
    /// system language.
    /// </summary>
    public string Language = string.Empty;

    /// <summary>
    /// Sign-in state of Google and Facebook, as the options popup shows it.
    /// </summary>
    public bool isGoogleLogin = false;
    public bool isFacebookLogin = false;

    /// <summary>
    /// Saved as GOOGLE and FACEBOOK in save.xml.
    /// </summary>
    public bool isAchievementShowed = false;
    public bool isFacebookShowed = false;
    /// <summary>
    /// 0 plays the logo sound on the boot screen; any other value keeps it silent.
    /// </summary>
    public int nLogoSound = 0;

    /// <summary>
    /// Set by the options screen to start a Google sign-in when the title screen next opens; the
    /// title clears it before signing in.
    /// </summary>
    public bool m_bFBLogin = false;


    /// <summary>
    /// Player setting: the camera locks onto the unit nearest a large drag while auto-aim input is on.
    /// </summary>
    public bool AutoTarget = true;
}
