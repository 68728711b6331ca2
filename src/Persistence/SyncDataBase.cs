/*
 * Base save record holding a version, an ID string, a save counter, a first-run flag, a block
 * balance and an ItemBank. Load and Save handle these fields in one fixed binary order followed by
 * the item data. Subclasses change the file name, the saved version and the starting balance
 * through the virtual properties.
 */
using System.IO;

namespace Ixrito.Persistence
{
    public class SyncDataBase
    {
        public int Version
        {
            get { return _version; }
        }

        private int _version = 1;
        /// <summary>
        /// Stays at -1 until Load or SetToDefault sets a real balance.
        /// </summary>
        private int _blocks = -1;
        public string GoogleID = "none";
        public bool FirstTime = true;
        public int SaveTag = 0;
        public ItemBank Items = new ItemBank();

        public virtual string FileName
        {
            get { return "persistent.bin"; }
        }

        public virtual int SaveVersion
        {
            get { return 1; }
        }

        public virtual int DefaultBlocksAmount
        {
            get { return 25; }
        }

        public virtual void SaveToFileCallback()
        {

        }

        public int Blocks
        {
            get
            {
                return _blocks;
            }
        }

        /// <summary>
        /// Reads must keep the same order and types that Save writes, or every later field is
        /// misread.
        /// </summary>
        public virtual void Load(BinaryReader br)
        {
            _version = br.ReadInt32();
            GoogleID = br.ReadString();
            SaveTag = br.ReadInt32();
            FirstTime = br.ReadBoolean();
            _blocks = br.ReadInt32();

            Items.Load(br);
        }

        public virtual void Save(BinaryWriter bw)
        {
            // Writes SaveVersion rather than _version, so a loaded file reports the version of the
            // code that last saved it.
            bw.Write(SaveVersion);
            bw.Write(GoogleID);
            bw.Write(SaveTag);
            bw.Write(FirstTime);
            bw.Write(_blocks);

            Items.Save(bw);
        }

        /// <summary>
        /// FirstTime is not compared, and excludeSaveTag lets two records that differ only in
        /// SaveTag count as equal.
        /// </summary>
        public virtual bool IsEqual(SyncDataBase other, bool excludeSaveTag)
        {
            bool bIsEqual = true;

            if(!excludeSaveTag && SaveTag != other.SaveTag)
            {
                bIsEqual = false;
            }

            if(Version != other.Version)
            {
                bIsEqual = false;
            }

            if(!GoogleID.Equals(other.GoogleID))
            {
                bIsEqual = false;
            }

            if (_blocks != other._blocks)
            {
                bIsEqual = false;
            }

            if (!Items.IsEqual(other.Items))
            {
                bIsEqual = false;
            }

            return bIsEqual;
        }

        public virtual void Merge(SyncDataBase other)
        {

        }

        public virtual void Replace(SyncDataBase other)
        {
            _version = other._version;
            GoogleID = other.GoogleID;
            SaveTag = other.SaveTag;
            FirstTime = other.FirstTime;
            _blocks = other._blocks;
            Items.Replace(other.Items);
        }

        /// <summary>
        /// Sets the balance to DefaultBlocksAmount, which is 25 unless overridden, and swaps in a
        /// new ItemBank.
        /// </summary>
        public virtual void SetToDefault(string googleID)
        {
            _version = SaveVersion;
            GoogleID = googleID;
            SaveTag = 0;
            FirstTime = true;
            _blocks = DefaultBlocksAmount;

            Items = new ItemBank();
        }

        /// <summary>
        /// There is no bounds check here: adding -5 to 25 gives 20, and DeductBlocks can take the
        /// balance below zero.
        /// </summary>
        public void AddBlocks(int blocks)
        {
            _blocks += blocks;
        }

        public void DeductBlocks(int blocks)
        {
            _blocks -= blocks;
        }
    }
}
