/*
 * Unity component that owns the game's subsystem loop and draws the screen fade over it. Awake
 * creates the CGameMain. Start sets fog from the graphics option, refreshes background shaders,
 * initialises the subsystems and then asks every one, index 0 included, to load. Update and
 * LateUpdate forward to CGameMain only while the game state is GAME_STATE_PLAY. Once all
 * subsystems report loaded and the UI is in network loading, OnGUI runs a timer in _CURTIME_. That
 * timer fades a full-screen texture and, through WaitingTime, also holds back the start of the
 * match clock.
 */
using UnityEngine;

public class CGamePlay : MonoBehaviour
{
    /// <summary>
    /// Fade timer in seconds: fade-in counts down from 3 to 0, fade-out counts up from 0 to 4.5;
    /// starting at 3 means a fade-in from the beginning.
    /// </summary>
    private float _CURTIME_ = 3f;
    /// <summary>
    /// Set once the play UI has been shown, so the setup in OnGUI runs a single time.
    /// </summary>
    private bool isPlayUISet;
    private e_BackColorMode backColorMode;
    private CGameMain gameMain;
    public Texture2D textureBlack;

    private void Awake()
    {
        this.gameMain = new CGameMain(CManager.EManagerID.MI_GAME_MAIN, 0f);
    }

    private void SetBackGroundShader()
    {
        GameObject obj2 = GameObject.Find("BackGround");
        // Passing true includes inactive children.
        Renderer[] componentsInChildren = obj2.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in componentsInChildren)
        {
            foreach (Material material in renderer.materials)
            {
                string name = material.shader.name;
                // Re-fetches the shader by its own name and reassigns it; a name Shader.Find
                // cannot resolve leaves the material as it is and logs a warning.
                Shader shader = Shader.Find(name);
                if (shader != null)
                {
                    material.shader = shader;
                }
                else
                {
                    Debug.LogWarning("unable to refresh shader: " + name + " in material " + material.name);
                }
            }
        }
    }

    public void BackTextureColor(Color _COLOR, e_BackColorMode _MODE)
    {
        // One colour entry per pixel, so the whole texture becomes a single flat colour.
        Color[] colorArray = new Color[this.textureBlack.width * this.textureBlack.height];
        for (int i = 0; i < colorArray.Length; i++)
        {
            colorArray[i] = _COLOR;
        }
        this.textureBlack.SetPixels(0, 0, this.textureBlack.width, this.textureBlack.height, colorArray);
        // Apply uploads the changed pixels; without it the drawn texture keeps its old colour.
        this.textureBlack.Apply();
        this.backColorMode = _MODE;
        // Resets the timer to the start of the chosen fade: 3 for fade-in, 0 for fade-out.
        switch (_MODE)
        {
            case e_BackColorMode.fadeIn:
                this._CURTIME_ = 3f;
                break;

            case e_BackColorMode.fadeOut:
                this._CURTIME_ = 0f;
                break;
        }
    }

    public CManager Manager(CManager.EManagerID _ID)
    {
        return this.gameMain.Manager(_ID);
    }

    private void FixedUpdate()
    {
    }

    public float WaitingTime
    {
        get
        {
            return this._CURTIME_;
        }
    }

    public bool IsInit()
    {
        // True from Awake until OnDestroy clears it.
        return (this.gameMain != null);
    }

    private void LateUpdate()
    {
        if ((CSingleton<CState>.Instance.game_state == CState.GAME_STATE.GAME_STATE_PLAY) && (this.gameMain != null))
        {
            this.gameMain.LateUpdate();
        }
    }

    private void LoadFromFileManager()
    {
        // Iterates from 0, so CGameMain's own LoadFromFile runs too and counts itself toward
        // completion.
        CGameMain main = (CGameMain) this.Manager(CManager.EManagerID.MI_GAME_MAIN);
        for (int i = 0; i < main.ManagerList.Count; i++)
        {
            main.ManagerList[i].LoadFromFile();
        }
    }

    private void OnBecameInvisible()
    {
    }

    private void OnBecameVisible()
    {
    }

    private void OnDestroy()
    {
        if (this.gameMain != null)
        {
            this.gameMain.OnDestroy();
            this.gameMain = null;
        }
    }

    private void OnGUI()
    {
        // Nothing is drawn until every subsystem has counted its load.
        if (this.gameMain != null && this.gameMain.IsManagerLoadComplete())
        {
            CUIManager manager = (CUIManager) this.Manager(CManager.EManagerID.MI_UI_MANAGER);
            if (manager.evt.NetworkLoading)
            {
                float a = 0f;
                switch (this.backColorMode)
                {
                    case e_BackColorMode.fadeIn:
                        if (this._CURTIME_ > 0f)
                        {
                            // OnGUI runs several times per frame, once per GUI event; stepping
                            // only on Repaint advances the timer once per frame.
                            if (Event.current.type == EventType.Repaint) this._CURTIME_ -= Time.deltaTime;
                            if (this._CURTIME_ < 0f)
                            {
                                this._CURTIME_ = 0f;
                            }
                            // Done on the first pass while the fade-in is running: removes the
                            // loading panel and shows the play UI. Stick and skill input are
                            // enabled only for maps flagged bStickMove.
                            if (!this.isPlayUISet)
                            {
                                CMapControl control = (CMapControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
                                stMapInfo mapInfo = control.GetMapInfo(CSingleton<CClient>.Instance.GameMode.m_nStageID);
                                manager.evt.RemoveDynamicUI("Loading_Panel(Clone)");
                                manager.evt.ActiveUI("play_base_set(Clone)", true, false);
                                if (mapInfo.bStickMove)
                                {
                                    manager.evt.ActiveUI("play_stick_set(Clone)", true, false);
                                    CSingleton<CInput>.Instance.IsActiveJSInputX = true;
                                    CSingleton<CInput>.Instance.IsActiveJSInputY = true;
                                    CSingleton<CInput>.Instance.IsActiveKeyInputY = true;
                                    CSingleton<CInput>.Instance.IsActiveSkillStickInput = true;
                                }
                                this.isPlayUISet = true;
                            }
                            // During fade-in the alpha comes from the remaining time, so the
                            // overlay stays opaque from 3 down to 1.5 and then thins out to 0.
                            a = this._CURTIME_;
                        }
                        break;

                    case e_BackColorMode.fadeOut:
                        if (this._CURTIME_ < 4.5f)
                        {
                            if (Event.current.type == EventType.Repaint) this._CURTIME_ += Time.deltaTime;
                            if (this._CURTIME_ > 4.5f)
                            {
                                this._CURTIME_ = 4.5f;
                            }
                            // Fade-out draws nothing for the first 3 seconds, then ramps a from 0
                            // to 1.5.
                            if (this._CURTIME_ > 3f)
                            {
                                a = this._CURTIME_ - 3f;
                            }
                        }
                        else
                        {
                            // Once the timer reaches 4.5 the overlay stays fully opaque.
                            a = 1.5f;
                        }
                        break;
                }
                if (a > 0f)
                {
                    Color color = GUI.color;
                    Color color2 = color;
                    // Example: a = 0.75 gives alpha 0.5; an a of 1.5 or more is opaque.
                    if (a < 1.5f)
                    {
                        color2.a = a / 1.5f;
                    }
                    else
                    {
                        color2.a = 1f;
                    }
                    GUI.color = color2;
                    GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.textureBlack);
                    // Restores the previous GUI colour so later GUI drawing is not tinted.
                    GUI.color = color;
                }
            }
        }
    }

    private void Start()
    {
        COptionControl control = (COptionControl) CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // Only the high setting turns fog on; values other than the three listed leave the fog
        // setting unchanged.
        switch (control.EGraphic)
        {
            case COptionControl.E_GRAPHIC.GRAPHIC_HIGH:
                RenderSettings.fog = true;
                break;

            case COptionControl.E_GRAPHIC.GRAPHIC_NORMAL:
            case COptionControl.E_GRAPHIC.GRAPHIC_LOW:
                RenderSettings.fog = false;
                break;

            default:
                break;
        }
        CSingleton<CState>.Instance.InitGamePlayState();
        this.SetBackGroundShader();
        // Init runs before loading, so every subsystem has the shared list and is initialised when
        // LoadFromFile reaches it.
        this.gameMain.Init();
        this.LoadFromFileManager();
    }

    private void Update()
    {
        if ((CSingleton<CState>.Instance.game_state == CState.GAME_STATE.GAME_STATE_PLAY) && (this.gameMain != null))
        {
            this.gameMain.Update();
        }
    }

    /// <summary>
    /// Direction of the overlay fade, chosen through BackTextureColor.
    /// </summary>
    public enum e_BackColorMode
    {
        fadeIn,
        fadeOut
    }
}
