/*
 * Keeps one persistent object that stack-manages back-key handlers and gives access to the current
 * Android activity for Java calls. Callers push a handler. Each Escape press seen in Update runs
 * the top handler once and then disables escape until CancelEscapeAction or another push turns it
 * back on. PopEscapeAction removes the top handler without running it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidManager : MonoBehaviour
{
    static AndroidManager s_instance = null;
    bool m_bEscapeEnabled = false;
    System.Action m_PoppedAction = null;
    /// <summary>
    /// Handlers run in last-pushed-first order; Peek on an empty stack throws, so a push must come
    /// before any enabled escape.
    /// </summary>
    Stack<System.Action> m_EscapeActions = new Stack<System.Action>();

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    
    public AndroidJavaObject CurrentActivity
    {
        get
        {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

            return currentActivity;
        }
    }

    public static AndroidManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Reuses an instance already in the scene before creating a new GameObject.
                s_instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;

                if (s_instance == null)
                {
                    s_instance = new GameObject("AndroidManager").AddComponent<AndroidManager>();
                }
            }
            return s_instance;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && m_bEscapeEnabled)
        {
            DoEscapeAction();
        }
    }

    public bool EscapeEnabled
    {
        get { return m_bEscapeEnabled; }
        set { m_bEscapeEnabled = value; }
    }

    public void ClearEscapeAction()
    {
        m_EscapeActions.Clear();
        m_bEscapeEnabled = false;
        m_PoppedAction = null;
    }

    public void PushEscapeAction(System.Action func)
    {
        CDefine.DebugLog("PushEscapeAction " + m_EscapeActions.Count);

        m_EscapeActions.Push(func);
        m_bEscapeEnabled = true;
    }

    public void PopEscapeAction()
    {
        CDefine.DebugLog("PopEscapeAction " + m_EscapeActions.Count);

        // Stored but not run; Pop on an empty stack throws.
        m_PoppedAction = m_EscapeActions.Pop();
    }

    public void DoEscapeAction()
    {
        CDefine.DebugLog("DoEscapeAction " + m_EscapeActions.Count + ", " + (m_bEscapeEnabled ? "do" : "ignore"));

        if (m_bEscapeEnabled)
        {
            // Cleared before the handler runs, so later Escape presses are ignored until the
            // handler calls CancelEscapeAction or pushes again.
            m_bEscapeEnabled = false;

            // escape 가능한 객체가 처리
            m_EscapeActions.Peek()();
        }
    }

    public void CancelEscapeAction()
    {
        CDefine.DebugLog("CancelEscapeAction " + m_EscapeActions.Count);

        m_bEscapeEnabled = true;
    }

    public void QuitApplication()
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
