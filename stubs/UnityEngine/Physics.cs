// Stand-in of the Unity engine: physics data holders (colliders, rigidbodies, rays); nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
