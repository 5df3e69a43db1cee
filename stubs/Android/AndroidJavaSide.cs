// Stand-in for the Java code the game reaches on Android (the Unity activity with its billing calls, the push handlers): no store and no push service are here, so a purchase answers unpaid unless a test sets BillingPlugin.purchaseAnswer, push registration answers not available, and the local alarms are written to the log.
using System.Collections.Generic;
using UnityEngine;

internal static class AndroidJavaSide
{
    const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
    const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";

    static readonly AndroidJavaObject s_activity = new AndroidJavaObject(ActivityClass);

    internal static object GetStatic(string className, string fieldName)
    {
        if (className == UnityPlayerClass && fieldName == "currentActivity")
            return s_activity;
        return null;
    }

    internal static void Call(string className, string methodName, object[] args)
    {
        if (className == ActivityClass)
        {
            // The store is asked for prices and lists none.
            if (methodName == "QueryItemPrices")
                AndroidMessagePump.Send("BillingManager", "PricesCallback", string.Empty);
            else if (methodName == "doPurchase")
                AndroidMessagePump.Send("BillingManager", "PurchaseCallback", BillingPlugin.purchaseAnswer);
            // The local alarms (message, milliseconds from now), which a device would raise later.
            else if (methodName == "SetAlarm")
                Debug.Log("alarm set: \"" + args[0] + "\" in " + args[1] + " ms");
            else if (methodName == "CancelAlarm")
                Debug.Log("alarms cancelled");
        }
        else if (methodName == "requestPushService" && args.Length >= 4)
        {
            // Arguments: activity, receiving object name, success method, error method.
            AndroidMessagePump.Send((string)args[1], (string)args[3], "SERVICE_NOT_AVAILABLE");
        }
    }
}

// Hands the Java side's answers to the named objects on a later frame, as the device does.
internal class AndroidMessagePump : MonoBehaviour
{
    static AndroidMessagePump s_pump;

    readonly Queue<string[]> m_messages = new Queue<string[]>();

    internal static void Send(string objectName, string methodName, string message)
    {
        if (s_pump == null)
        {
            GameObject go = new GameObject("AndroidMessagePump");
            DontDestroyOnLoad(go);
            s_pump = go.AddComponent<AndroidMessagePump>();
        }
        s_pump.m_messages.Enqueue(new string[] { objectName, methodName, message });
    }

    void Update()
    {
        int count = m_messages.Count;
        for (int i = 0; i < count; ++i)
        {
            string[] msg = m_messages.Dequeue();
            GameObject receiver = GameObject.Find(msg[0]);
            if (receiver != null)
                receiver.SendMessage(msg[1], msg[2], SendMessageOptions.DontRequireReceiver);
        }
    }
}

// The Java billing plug-in's answer to a purchase, as BillingManager.PurchaseCallback receives it.
public static class BillingPlugin
{
    // Response 3 is "billing unavailable": nothing is paid. Only a test sets another answer.
    public static string purchaseAnswer = "{\"response\":3}";
}
