// Stand-in of the Unity engine: the Android Java bridge; there is no Java side, so calls do nothing and return default values.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public void CallStatic(string methodName, params object[] args) { }

        public FieldType GetStatic<FieldType>(string fieldName) => default;
    }
}
