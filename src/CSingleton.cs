/// <summary>
/// 通用单例类
/// </summary>
/// <typeparam name="T">T</typeparam>
public class CSingleton<T> where T : new()
{
    /// <summary>
    /// One stored T per type argument, shared by every caller.
    /// </summary>
    private static T instance;
    private CSingleton( ) { }
    public static T Instance {
        get {
            if (instance == null) {
                // Built through T's parameterless constructor on the first read.
                instance = new T();
            }
            return instance;
        }
    }

}
