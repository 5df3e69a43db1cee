/*
 * Gives a static Instance that finds an existing T component in the loaded scene and caches it.
 */
using UnityEngine;

/// <summary>
/// 单例模板类
/// </summary>
/// <typeparam name="T"></typeparam>
public class CSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance {
        get {
            // Stays null while no T exists, so each read searches again.
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));//找到这个脚本对象的实例
            }
            return instance;
        }
    }

}
