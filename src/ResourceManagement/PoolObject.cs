using UnityEngine;

namespace Ixrito.ResourceManagement
{
    /// <summary>
    /// Hooks called by Pool: Initialize once after creation, Go when handed out, ResetObject when
    /// recycled.
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        public int PoolIndex;

        public virtual void Initialize()
        {
            // Implement as needed
        }

        public virtual void ResetObject()
        {
            // Implement as needed
        }

        public virtual void Go()
        {
            // Implement as needed
        }
    }
}
