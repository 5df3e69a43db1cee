// Stand-in for the UnityThreading library's ActionThread; src/ only declares a field of this type.
namespace UnityThreading
{
    public class ActionThread
    {
    }
}
