using System.Reflection;
using UnityEngine;

namespace Ixrito.Tests
{
    /// <summary>
    /// Plays Unity's part: sets serialized fields as the scene loader does and calls Update as the
    /// frame loop does.
    /// </summary>
    public static class Scene
    {
        public static void Set(object behaviour, string field, object value)
        {
            behaviour.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, value);
        }

        public static void Frame(MonoBehaviour behaviour)
        {
            behaviour.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(behaviour, null);
        }
    }
}
