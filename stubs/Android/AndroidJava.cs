// Stand-in for the engine's Android Java bridge (AndroidJavaClass, AndroidJavaObject): calls go to the stand-in Java side in AndroidJavaSide.cs instead of a device.
// Declared outside the UnityEngine namespace, so the game's `using UnityEngine;` files find these before the engine stand-in's do-nothing copies.
public class AndroidJavaObject
{
    internal readonly string m_ClassName;

    internal AndroidJavaObject(string className)
    {
        m_ClassName = className;
    }

    public void Call(string methodName, params object[] args)
    {
        AndroidJavaSide.Call(m_ClassName, methodName, args);
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className)
    {
    }

    // Answers a static field of the Java class, or the default when it has none.
    public T GetStatic<T>(string fieldName)
    {
        if (AndroidJavaSide.GetStatic(m_ClassName, fieldName) is T value)
            return value;
        return default(T);
    }

    public void CallStatic(string methodName, params object[] args)
    {
        AndroidJavaSide.Call(m_ClassName, methodName, args);
    }
}
