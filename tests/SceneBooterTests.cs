/*
 * These tests drive SceneBooter one Update at a time through Scene.Frame and count the Go calls
 * its root receives. GoCounter counts the Go calls that reach it by name. The booter sends Go
 * exactly once, on the second frame, and stays idle while no root is set.
 */
using Ixrito.Core;
using UnityEngine;
using Xunit;

namespace Ixrito.Tests
{
    public class GoCounter : MonoBehaviour
    {
        public int Gos;

        private void Go()
        {
            Gos++;
        }
    }

    public class SceneBooterTests
    {
        [Fact]
        public void SendsGoToTheRootOnceOnTheSecondFrame()
        {
            GoCounter root = new GameObject("Root").AddComponent<GoCounter>();
            SceneBooter booter = new GameObject("Booter").AddComponent<SceneBooter>();
            Scene.Set(booter, "_root", root.gameObject);

            Scene.Frame(booter);
            Assert.Equal(0, root.Gos);
            Scene.Frame(booter);
            Assert.Equal(1, root.Gos);
            Scene.Frame(booter);
            Assert.Equal(1, root.Gos);
        }

        [Fact]
        public void WithNoRootStaysIdleUntilOneIsSet()
        {
            GoCounter root = new GameObject("Root").AddComponent<GoCounter>();
            SceneBooter booter = new GameObject("Booter").AddComponent<SceneBooter>();

            // Frames run with no root send nothing. After the root is set, two more frames bring
            // exactly one Go.
            Scene.Frame(booter);
            Scene.Frame(booter);
            Scene.Frame(booter);
            Scene.Set(booter, "_root", root.gameObject);
            Scene.Frame(booter);
            Scene.Frame(booter);

            Assert.Equal(1, root.Gos);
        }
    }
}
