// Plays Unity's part for Ixrito's scripts: builds a scene as the loader would, then runs frames
// until the root has had Go. Game plays a game's root.
using System.Reflection;
using Ixrito.Core;
using Ixrito.Persistence;
using Ixrito.ResourceManagement;
using UnityEngine;

// Root carries Game, whose private Go the booter loop below waits for. Once Go runs, Started turns
// true and the loop ends.
GameObject root = new GameObject("Root");
Game game = root.AddComponent<Game>();

// Serialize fills private fields by reflection, as a scene loader would. A pool size of 3 means
// that after three GetObject calls a fourth one gets null.
game.Pool = new GameObject("Pool").AddComponent<Pool>();
Serialize(game.Pool, "_prefab", new GameObject("Bullet").AddComponent<PoolObject>());
Serialize(game.Pool, "_poolRoot", new GameObject("PoolRoot").transform);
Serialize(game.Pool, "_poolSize", 3);
Serialize(game.Pool, "_managed", true);

SceneBooter booter = new GameObject("Booter").AddComponent<SceneBooter>();
Serialize(booter, "_root", root);

MethodInfo update = typeof(SceneBooter).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
// Per the booter tests, Go arrives on the second frame, so this logs Frame 1 and Frame 2. If Go
// never arrives, the loop never ends.
for (int frame = 1; !game.Started; frame++)
{
    Debug.Log("Frame " + frame);
    update.Invoke(booter, null);
}

static void Serialize(object behaviour, string field, object value)
{
    // GetField with these flags finds only a private or other non-public instance field of that
    // name. When none exists it returns null, and SetValue then throws.
    behaviour.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, value);
}

public class Game : MonoBehaviour
{
    public Pool Pool;
    public bool Started;

    private void Go()
    {
        // Started is set first so the top-level loop stops after this frame, whatever the rest of
        // Go does.
        Started = true;
        Debug.Log("Go");

        PersistenceManager<SyncDataBase>.Load();
        SyncDataBase data = PersistenceManager<SyncDataBase>.Data;
        Debug.Log("First run: " + PersistenceManager<SyncDataBase>.RunForTheFirstTime + ", SaveTag " + data.SaveTag + ", blocks " + data.Blocks);
        // The flag is cleared before the Save below, so a later run loads it as false.
        PersistenceManager<SyncDataBase>.RunForTheFirstTime = false;

        // On a first run the balance starts at 25, so this makes 30. The sword at 20 then leaves
        // 10.
        PersistenceManager<SyncDataBase>.AddBlocks(5);
        Debug.Log("AddBlocks(5): blocks " + data.Blocks);
        ItemLock sword = new ItemLock { ID = "sword", BlockPrice = 20 };
        Debug.Log("Sword locked: " + PersistenceManager<SyncDataBase>.ItemIsLocked(sword));
        Debug.Log("UnlockItemWithBlocks(sword): " + PersistenceManager<SyncDataBase>.UnlockItemWithBlocks(sword) + ", blocks " + data.Blocks);
        PersistenceManager<SyncDataBase>.Save(true);
        Debug.Log("Saved: SaveTag " + data.SaveTag);

        Pool.Initialize();
        PoolObject first = Pool.GetObject();
        PoolObject second = Pool.GetObject();
        PoolObject third = Pool.GetObject();
        Debug.Log("GetObject x3: PoolIndex " + first.PoolIndex + ", " + second.PoolIndex + ", " + third.PoolIndex);
        Debug.Log("GetObject with all out: " + (Pool.GetObject() == null ? "null" : "an object"));
        // Recycle takes a slot index. Here it is 1, the second object handed out.
        Pool.Recycle(second.PoolIndex);
        Debug.Log("Recycle(1), active " + second.gameObject.activeSelf + "; GetObject gets it back: " + (Pool.GetObject() == second) + ", active " + second.gameObject.activeSelf);
        // RecycleAll frees every slot, so the next GetObject hands an object out again.
        Pool.RecycleAll();
        Debug.Log("RecycleAll; GetObject: " + (Pool.GetObject() == null ? "null" : "an object"));
    }
}
