/*
 * These tests build a pool on its own scene with MakePool and use CountingPoolObject to count how
 * often the pool calls each object's Initialize, Go and ResetObject. A managed pool hands out each
 * free slot once, returns null when all slots are out, and takes objects back by index. An
 * unmanaged pool cycles through the same objects in turn.
 */
using System.Collections.Generic;
using Ixrito.ResourceManagement;
using UnityEngine;
using Xunit;

namespace Ixrito.Tests
{
    public class CountingPoolObject : PoolObject
    {
        public int Initializes;
        public int Gos;
        public int Resets;

        public override void Initialize()
        {
            Initializes++;
        }

        public override void Go()
        {
            Gos++;
        }

        public override void ResetObject()
        {
            Resets++;
        }
    }

    public class PoolTests
    {
        private static Pool MakePool(int size, bool managed)
        {
            GameObject root = new GameObject("PoolRoot");
            root.transform.position = new Vector3(1, 2, 3);
            Pool pool = new GameObject("Pool").AddComponent<Pool>();
            Scene.Set(pool, "_prefab", new GameObject("Prefab").AddComponent<CountingPoolObject>());
            Scene.Set(pool, "_poolRoot", root.transform);
            Scene.Set(pool, "_poolSize", size);
            Scene.Set(pool, "_managed", managed);
            pool.Initialize();
            return pool;
        }

        [Fact]
        public void ManagedPoolHandsOutRecyclesAndHandsOutAgain()
        {
            Pool pool = MakePool(2, true);

            CountingPoolObject a = (CountingPoolObject)pool.GetObject();
            CountingPoolObject b = (CountingPoolObject)pool.GetObject();
            Assert.NotSame(a, b);
            Assert.Null(pool.GetObject());
            // Each handed-out object was initialized once and got Go once. Indexes follow slot
            // order: 0, then 1.
            Assert.Equal(new[] { 1, 1, 0, 1, 1, 1 }, new[] { a.Initializes, a.Gos, a.PoolIndex, b.Initializes, b.Gos, b.PoolIndex });
            // Objects are placed at the pool root's position, whose y is 2.
            Assert.Equal(2f, a.transform.position.y);

            a.transform.position = new Vector3(9, 9, 9);
            pool.Recycle(a.PoolIndex);
            // Recycling a slot that is already free is ignored, so ResetObject runs only once.
            pool.Recycle(a.PoolIndex);
            Assert.Equal(1, a.Resets);
            Assert.False(a.gameObject.activeSelf);
            // Recycling moves the object back to the root's position, undoing the move to 9.
            Assert.Equal(2f, a.transform.position.y);
            Assert.Same(a, pool.GetObject());
            Assert.True(a.gameObject.activeSelf);
            Assert.Null(pool.GetObject());
        }

        [Fact]
        public void RecycleAllFreesEverySlot()
        {
            Pool pool = MakePool(3, true);
            HashSet<PoolObject> handedOut = new HashSet<PoolObject> { pool.GetObject(), pool.GetObject(), pool.GetObject() };

            pool.RecycleAll();

            Assert.Equal(handedOut, new HashSet<PoolObject> { pool.GetObject(), pool.GetObject(), pool.GetObject() });
            Assert.Null(pool.GetObject());
        }

        [Fact]
        public void UnmanagedPoolHandsOutTheSameObjectsInTurn()
        {
            Pool pool = MakePool(3, false);

            PoolObject first = pool.GetObject();
            Assert.NotSame(first, pool.GetObject());
            pool.GetObject();

            // With three objects, the fourth call wraps round to the first.
            Assert.Same(first, pool.GetObject());
        }
    }
}
