using UnityEngine;
using System;
using System.IO;

namespace Ixrito.Persistence
{
    /// <summary>
    /// Static state is kept per closed type, so each T has its own Data, dirty flag and stream.
    /// </summary>
    public class PersistenceManager<T> where T: SyncDataBase, new()
    {
        public static T Data = default(T);

        private static bool _dirty = false;
        private static FileStream _stream = null;
        public static System.Action<int> OnBlocksChanged = null;

        /// <summary>
        /// Reads as true while nothing is loaded, so a missing Data counts as a first run.
        /// </summary>
        public static bool RunForTheFirstTime
        {
            get
            {
                return Data == null || Data.FirstTime;
            }

            set
            {
                // Setting is ignored while Data is null and only marks dirty on a real change.
                if (Data != null && Data.FirstTime != value)
                {
                    Data.FirstTime = value;
                    SetDirty();
                }
            }
        }

        public static void SetDirty()
        {
            _dirty = true;
        }

        public static void SaveIfDirty(bool incrementTag)
        {
            if(_dirty)
            {
                Debug.Log("Dirty");
                Save(incrementTag);
            }
        }

        /// <summary>
        /// Creates default Data if none exists, bumps SaveTag when asked, writes the file that Load
        /// reads, tells SaveToFileCallback and clears the dirty flag.
        /// </summary>
        public static void Save(bool incrementTag)
        {
            Debug.Log("SAVE");

            // If there was an already an open stream, close it first so data is flushed
            if (_stream != null)
            {
                try
                {
                    _stream.Dispose();
                }
                catch
                {

                }
                _stream = null;
            }

            // If there was no data create an default, also explicitly call the default 
            // construtor and therefore will get the own.
            if (Data == null)
            {
                Data = new T();
            }

            // SaveTag counts saves, so comparing it tells which copy is newer unless IsEqual is
            // told to exclude it.
            if (incrementTag)
            {
                Data.SaveTag++;
            }
            string path = Application.persistentDataPath + "/" + Data.FileName;

            // Create a BW and save the data
            _stream = File.Create(path);
            BinaryWriter bw = new BinaryWriter(_stream);
            Data.Save(bw);

            // Tell OS to flush stream for C# FileStream
            _stream.Dispose();
            _stream = null;
            Data.SaveToFileCallback();

            _dirty = false;
        }

        /// <summary>
        /// Reads the file under persistentDataPath named by Data.FileName, or resets to defaults
        /// with GoogleID "none" when no file exists.
        /// </summary>
        public static void Load()
        {
            // If there was an already an open stream, close it first so data is flushed
            if (_stream != null)
            {
                try
                {
                    _stream.Dispose();
                }
                catch
                {

                }
                _stream = null;
            }

            // If there was no data create an default, also explicitly call the default 
            // constructor and therefore will get the own
            if (Data == null)
            {
                // Data must exist before the path is built, because FileName is read from it.
                Data = new T();
            }

            // Build full path for file
            string path = Application.persistentDataPath + "/" + Data.FileName;

            // Load if exists
            if (File.Exists(path))
            {
                // Open the stream
                _stream = File.OpenRead(path);

                // Create a BR and load the data
                try
                {
                    BinaryReader br = new BinaryReader(_stream);
                    Data.Load(br);
                }
                finally
                {
                    // Tell OS to flush stream for C# FileStream, also when the file can't be read
                    _stream.Dispose();
                    _stream = null;
                }
            }
            else
            {
                Data.SetToDefault("none");
            }
        }

        /// <summary>
        /// Amount is not checked, so a negative value lowers the balance; listeners get the new
        /// total.
        /// </summary>
        public static void AddBlocks(int amount)
        {
            Data.AddBlocks(amount);
            SetDirty();
            if (OnBlocksChanged != null)
            {
                OnBlocksChanged(Data.Blocks);
            }
        }

        // returns success
        public static bool SpendBlocks(int amount)
        {
            bool res;
            // Only a full payment goes through: with 10 blocks, spending 12 changes nothing and
            // returns false.
            if (Data.Blocks >= amount)
            {
                Data.DeductBlocks(amount);
                SetDirty();
                if (OnBlocksChanged != null)
                {
                    OnBlocksChanged(Data.Blocks);
                }
                res = true;
            }
            else
            {
                res = false;
            }
            return res;
        }

        public static bool ItemIsLocked(ItemLock itemLock)
        {
            return (!itemLock.UnlockedByDefault) && Data.Items.IsItemLocked(itemLock.ID);
        }

        // allows you to defer saving since each item save could cause a lot of overworld
        // if you are unlocking items at one time
        public static void UnlockItem(string itemID, bool deferSave)
        {
            Data.Items.UnLock(itemID);
            if(deferSave)
            {
                PersistenceManager<T>.SetDirty();
            }
            else
            {
                PersistenceManager<T>.Save(true);
            }
        }

        /// <summary>
        /// Price is checked before the unlock so SpendBlocks cannot fail afterwards; the unlock
        /// only marks dirty, so the caller decides when to save.
        /// </summary>
        public static bool UnlockItemWithBlocks(ItemLock itemLock)
        {
            bool unlocked = false;

            if (PersistenceManager<T>.ItemIsLocked(itemLock) && Data.Blocks >= itemLock.BlockPrice)
            {
                PersistenceManager<T>.UnlockItem(itemLock.ID, true);
                SpendBlocks(itemLock.BlockPrice);
                unlocked = true;
            }

            return unlocked;
        }
    }
}
