using System.IO;

namespace Ixrito.Persistence
{
    /// <summary>
    /// Holds the unlocked items; an item that was never unlocked is locked.
    /// </summary>
    public class ItemBank
    {
        private PersistentItemCollection<UnlockedItem> _unlocked = new PersistentItemCollection<UnlockedItem>();

        public bool IsItemLocked(string id)
        {
            UnlockedItem item;
            return !_unlocked.GetItem(id, out item);
        }

        // SetItem replaces an item with the same ID, so an item is never held twice
        public void UnLock(string id)
        {
            _unlocked.SetItem(new UnlockedItem(id));
        }

        public void Load(BinaryReader br)
        {
            _unlocked.Load(br);
        }

        public void Save(BinaryWriter bw)
        {
            _unlocked.Save(bw);
        }

        public bool IsEqual(ItemBank other)
        {
            return _unlocked.IsEqual(other._unlocked);
        }

        public void Replace(ItemBank other)
        {
            _unlocked.Replace(other._unlocked);
        }
    }
}
