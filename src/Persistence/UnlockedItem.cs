/*
 * UnlockedItem keeps one unlocked item's ID for ItemBank's collection. Save writes it with
 * BinaryWriter's length-prefixed string and Load reads it back with ReadString, so the two must
 * stay paired. IsEqual compares only the ID, and Replace copies only the ID.
 */
using System.IO;

namespace Ixrito.Persistence
{
    /// <summary>
    /// An entry of ItemBank: only the ID of an unlocked item is kept.
    /// </summary>
    public class UnlockedItem : IPersistentItem<UnlockedItem>
    {
        private string _id = "";

        public UnlockedItem()
        {
        }

        public UnlockedItem(string id)
        {
            _id = id;
        }

        public string GetID()
        {
            return _id;
        }

        public void Load(BinaryReader br)
        {
            _id = br.ReadString();
        }

        public void Save(BinaryWriter bw)
        {
            bw.Write(_id);
        }

        public bool IsEqual(UnlockedItem other)
        {
            return _id.Equals(other._id);
        }

        public void Replace(UnlockedItem other)
        {
            _id = other._id;
        }
    }
}
