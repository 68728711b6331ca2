/*
 * Contract for an item keyed by a string ID that can write itself to a binary stream, read itself
 * back, compare itself with another item of its type and copy from one.
 */
using System.IO;

namespace Ixrito.Persistence
{
    public interface IPersistentItem<T>
    {
        string GetID();
        void   Load(BinaryReader br);
        void   Save(BinaryWriter bw);
        bool   IsEqual(T other);
        void   Replace(T other);
    }
}
