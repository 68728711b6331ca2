/*
 * These tests run PersistenceManager<SyncDataBase> against a fresh temporary folder for each test.
 * xUnit builds a new instance for every test, and the constructor points PERSISTENT_DATA_PATH at
 * that folder, clears the static data and listener, and loads. Each test therefore starts from the
 * no-file defaults, including 25 blocks. Dispose deletes the folder along with anything the test
 * saved. Copy round-trips a SyncDataBase through memory to check that Save and Load agree.
 */
using System;
using System.IO;
using Ixrito.Persistence;
using Xunit;

// PersistenceManager's state is static for each T, so its tests must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixrito.Tests
{
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own uniquely named folder, so a file saved by one test is not
        /// loaded by the next.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("ixrito").FullName;

        public PersistenceTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _folder);
            // Data and the listener are cleared so nothing set by an earlier test carries into
            // this test's Load.
            PersistenceManager<SyncDataBase>.Data = null;
            PersistenceManager<SyncDataBase>.OnBlocksChanged = null;
            PersistenceManager<SyncDataBase>.Load();
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static SyncDataBase Data
        {
            get { return PersistenceManager<SyncDataBase>.Data; }
        }

        private static SyncDataBase Copy(SyncDataBase original)
        {
            MemoryStream stream = new MemoryStream();
            original.Save(new BinaryWriter(stream));
            // Save leaves the position at the end of the stream, so it must be rewound or Load
            // would read from there.
            stream.Position = 0;
            SyncDataBase copy = new SyncDataBase();
            copy.Load(new BinaryReader(stream));
            return copy;
        }

        [Fact]
        public void LoadWithNoFileGivesTheDefaults()
        {
            Assert.Equal("none", Data.GoogleID);
            Assert.Equal(25, Data.Blocks);
            Assert.True(PersistenceManager<SyncDataBase>.RunForTheFirstTime);
        }

        [Fact]
        public void UnlockingWithBlocksTakesThePriceOnce()
        {
            ItemLock sword = new ItemLock { ID = "sword", BlockPrice = 10 };
            Assert.True(PersistenceManager<SyncDataBase>.ItemIsLocked(sword));

            Assert.True(PersistenceManager<SyncDataBase>.UnlockItemWithBlocks(sword));
            Assert.False(PersistenceManager<SyncDataBase>.ItemIsLocked(sword));
            // The 25 starting blocks minus the price of 10 leave 15. The second attempt returns
            // false and keeps 15, so an unlocked item is not charged twice.
            Assert.Equal(15, Data.Blocks);

            Assert.False(PersistenceManager<SyncDataBase>.UnlockItemWithBlocks(sword));
            Assert.Equal(15, Data.Blocks);
        }

        [Fact]
        public void TooFewBlocksLeaveTheItemLockedAndAFreeItemIsNeverLocked()
        {
            // A price of 26 is one more than the 25 blocks held, so the purchase fails and the
            // balance is untouched.
            ItemLock castle = new ItemLock { ID = "castle", BlockPrice = 26 };
            Assert.False(PersistenceManager<SyncDataBase>.UnlockItemWithBlocks(castle));
            Assert.True(PersistenceManager<SyncDataBase>.ItemIsLocked(castle));
            Assert.Equal(25, Data.Blocks);

            // An UnlockedByDefault item counts as unlocked even though it was never bought.
            Assert.False(PersistenceManager<SyncDataBase>.ItemIsLocked(new ItemLock { ID = "hat", UnlockedByDefault = true }));
        }

        [Fact]
        public void BlocksMoveTheBalanceAndTellTheListener()
        {
            int told = 0;
            // The listener receives the new total, not the change: 25 plus 10 gives 35, then
            // spending 5 gives 30.
            PersistenceManager<SyncDataBase>.OnBlocksChanged = total => told = total;

            PersistenceManager<SyncDataBase>.AddBlocks(10);
            Assert.Equal(35, told);
            Assert.True(PersistenceManager<SyncDataBase>.SpendBlocks(5));
            Assert.Equal(30, told);

            // 31 is more than the 30 held, so SpendBlocks returns false, the balance stays at 30,
            // and told still reads 30.
            Assert.False(PersistenceManager<SyncDataBase>.SpendBlocks(31));
            Assert.Equal(30, Data.Blocks);
            Assert.Equal(30, told);
        }

        [Fact]
        public void CopiesKeepTheItemsAndCompareByThem()
        {
            PersistenceManager<SyncDataBase>.UnlockItem("sword", true);
            PersistenceManager<SyncDataBase>.UnlockItem("shield", true);
            SyncDataBase copy = Copy(Data);
            Assert.False(copy.Items.IsItemLocked("sword"));
            Assert.False(copy.Items.IsItemLocked("shield"));

            // This bank holds the same items in reverse order, with sword unlocked twice. The test
            // expects equality anyway, so order is ignored and the repeat adds no second entry.
            SyncDataBase otherOrder = Copy(Data);
            otherOrder.Items = new ItemBank();
            otherOrder.Items.UnLock("shield");
            otherOrder.Items.UnLock("sword");
            otherOrder.Items.UnLock("sword");
            Assert.True(Data.IsEqual(otherOrder, true));

            // One extra unlocked item makes the two sets of data differ.
            otherOrder.Items.UnLock("bow");
            Assert.False(Data.IsEqual(otherOrder, true));

            SyncDataBase replaced = new SyncDataBase();
            replaced.Replace(otherOrder);
            // A fresh SyncDataBase that took otherOrder's values through Replace compares equal to
            // it.
            Assert.True(replaced.IsEqual(otherOrder, false));
        }

        [Fact]
        public void SaveWritesWhatLoadReadsBack()
        {
            PersistenceManager<SyncDataBase>.AddBlocks(10);
            PersistenceManager<SyncDataBase>.RunForTheFirstTime = false;
            PersistenceManager<SyncDataBase>.UnlockItem("sword", true);
            Data.GoogleID = "player";
            // After these two saves, the reloaded SaveTag is expected to be 1.
            PersistenceManager<SyncDataBase>.Save(true);
            PersistenceManager<SyncDataBase>.Save(false);

            PersistenceManager<SyncDataBase>.Data = null;
            PersistenceManager<SyncDataBase>.Load();

            // 25 starting blocks plus 10 gives 35.
            Assert.Equal(35, Data.Blocks);
            Assert.Equal("player", Data.GoogleID);
            Assert.Equal(1, Data.SaveTag);
            Assert.False(PersistenceManager<SyncDataBase>.RunForTheFirstTime);
            Assert.False(Data.Items.IsItemLocked("sword"));
        }

        [Fact]
        public void SaveIfDirtyWritesOnlyWhenTheFlagIsSet()
        {
            // The file is written once and then deleted, so only a later save can bring it back.
            string file = Path.Combine(_folder, Data.FileName);
            PersistenceManager<SyncDataBase>.Save(false);
            File.Delete(file);

            // Nothing has changed since the save, so SaveIfDirty writes nothing.
            PersistenceManager<SyncDataBase>.SaveIfDirty(false);
            Assert.False(File.Exists(file));

            // AddBlocks marks the data as changed, so this SaveIfDirty writes the file. That write
            // clears the flag, so the final call after deleting the file writes nothing.
            PersistenceManager<SyncDataBase>.AddBlocks(1);
            PersistenceManager<SyncDataBase>.SaveIfDirty(false);
            Assert.True(File.Exists(file));

            File.Delete(file);
            PersistenceManager<SyncDataBase>.SaveIfDirty(false);
            Assert.False(File.Exists(file));
        }
    }
}
