/*
 * Holds a list of persistent items looked up by their string ID, with binary save and load, deep
 * copy and order-independent comparison. Lookups scan the list in order and stop at the first item
 * whose GetID equals the requested ID. Save writes an Int32 count followed by each item's own
 * data, and Load reads that same layout into freshly constructed items.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

namespace Ixrito.Persistence
{
    public class PersistentItemCollection<T> where T : class, IPersistentItem<T>, new()
    {
        private List<T>       _collection = new List<T>();

        public int TotalItems()
        {
            return _collection.Count;
        }

        public void AddItem( T item )
        {
            _collection.Add( item );
        }

        public T GetItem( int index )
        {
            // Returns null for a negative or out-of-range index instead of throwing.
            T item = default(T);

            if (_collection != null && index >= 0 && index < _collection.Count)
            {
                item = _collection[index];
            }

            return item;
        }

        public bool GetItem(string ID, out T item)
        {
            bool bFound = false;

            item = default(T);
            if (_collection != null)
            {
                for (int i = 0; !bFound && i < _collection.Count; i++)
                {
                    T curItem = _collection[i];


                    if (curItem.GetID().Equals(ID))
                    {
                        item = _collection[i];
                        bFound = true;
                    }
                }
            }
             
            return bFound;
        }

        // Sets it if possible, adds if not found
        public void SetItem(T item)
        {
            // Replaces the first item with the same ID in place, keeping its position; otherwise
            // appends at the end.
            bool bFound = false;

            if (_collection != null)
            {
                for (int i = 0; !bFound && i < _collection.Count; i++)
                {
                    T curItem = _collection[i];

                    if(curItem.GetID().Equals(item.GetID()))
                    {
                        _collection[i] = item;
                        bFound = true;
                    }
                }

                if(!bFound)
                {
                    _collection.Add(item);
                }
            }
        }

        public void Save(BinaryWriter bw)
        {
            bw.Write(_collection.Count);
            for( int i=0; i<_collection.Count; ++i )
            {
                T item = _collection[i];
                item.Save(bw);
            }
        }

        public void Load(BinaryReader br)
        {
            int numItems = br.ReadInt32();
            // Load discards the current list, so any item that is not in the stream is gone
            // afterwards.
            _collection = new List<T>();
            for (int i = 0; i < numItems; ++i)
            {
                // Each item is built with new T() and then fills itself from the stream, which is
                // why T needs a parameterless constructor.
                T item = new T();
                item.Load(br);
                _collection.Add(item);
            }
        }

        public void Replace(PersistentItemCollection<T> other)
        {
            if (other._collection != null)
            {
                // Copies are made through new T() plus Replace, so this list holds its own item
                // objects rather than the ones in other.
                _collection = new List<T>();
                for (int i = 0; i < other._collection.Count; ++i)
                {
                    T item = new T();
                    item.Replace(other._collection[i]);
                    _collection.Add(item);
                }
            }
            else
            {
                // A source without a list leaves this collection without one too.
                _collection = null;
            }
        }

        public bool IsEqual(PersistentItemCollection<T> other)
        {
            bool bIsEqual = true;

            if (_collection != null && other != null)
            {
                // Needs equal counts, and every ID in this list must be found in other with an
                // equal item; order does not matter, e.g. [a, b] matches [b, a].
                if (_collection.Count != other._collection.Count)
                {
                    bIsEqual = false;
                }
                else
                {
                    for (int i = 0; bIsEqual && i < _collection.Count; ++i)
                    {
                        T item;
                        if (other.GetItem(_collection[i].GetID(), out item))
                        {
                            if (!_collection[i].IsEqual(item))
                            {
                                bIsEqual = false;
                            }
                        }
                        else
                        {
                            bIsEqual = false;
                        }
                    }
                }
            }
            else if (_collection == null || other == null)
            {
                // Reached when this side has no list or other is null.
                bIsEqual = false;
            }
            return bIsEqual;
        }
    }
}
