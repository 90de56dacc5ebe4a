/*
 * Presents a fixed range of slots from another item storage as a storage of its own. The adapter
 * wraps the real storage's item collection in a filtered view. That view shows, counts, finds and
 * removes only items whose slot lies in the range. Money reads and writes pass straight through to
 * the wrapped storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

public class ItemStorageAdapter : ItemStorage
{
    /// <summary>
    /// A filtered view over the live underlying collection. Nothing is copied, so every read
    /// filters the current items again.
    /// </summary>
    private sealed class AdapterCollection : ICollection<Item>, IEnumerable<Item>, global::System.Collections.IEnumerable
    {
        private readonly ICollection<Item> _coll;

        private readonly byte _firstItemSlot;

        private readonly byte _itemSlotCount;

        public int Count => _coll.Count((Item p) => Check(p.ItemSlot));

        public bool IsReadOnly => false;

        public AdapterCollection(ICollection<Item> c, byte e, byte f)
        {
            _coll = c;
            _firstItemSlot = e;
            _itemSlotCount = f;
        }

        public global::System.Collections.Generic.IEnumerator<Item> GetEnumerator()
        {
            return _coll.Where((Item c) => Check(c.ItemSlot)).GetEnumerator();
        }

        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Forwards the item without a slot check. An item whose slot lies outside the range is
        /// still stored, but this view does not show it.
        /// </summary>
        public void Add(Item item)
        {
            _coll.Add(item);
        }

        public void Clear()
        {
            // Takes a snapshot first, because removing from the underlying collection while
            // enumerating the filtered view would invalidate the enumerator. Items outside the
            // range stay in place.
            this.ToList().ForEach(delegate(Item c)
            {
                _coll.Remove(c);
            });
        }

        public bool Contains(Item item)
        {
            if (item != null && Check(item.ItemSlot))
            {
                return _coll.Contains(item);
            }
            return false;
        }

        public void CopyTo(Item[] array, int arrayIndex)
        {
            int num = arrayIndex;
            foreach (Item item in this)
            {
                array[num] = item;
                num++;
            }
        }

        public bool Remove(Item item)
        {
            if (Contains(item))
            {
                return _coll.Remove(item);
            }
            return false;
        }

        /// <summary>
        /// The range is half-open. With first slot 12 and count 64, slots 12 to 75 pass. The sum is
        /// computed as an int, so 200 plus 100 gives 300 and does not wrap.
        /// </summary>
        private bool Check(byte c)
        {
            if (c >= _firstItemSlot)
            {
                return c < _firstItemSlot + _itemSlotCount;
            }
            return false;
        }
    }

    private readonly AdapterCollection _items;

    private readonly ItemStorage _storage;

    public override ICollection<Item> Items => _items;

    public override int Money
    {
        get
        {
            return ActualStorage.Money;
        }
        set
        {
            ActualStorage.Money = value;
        }
    }

    public ItemStorage ActualStorage => _storage;

    public ItemStorageAdapter(ItemStorage actualStorage, byte firstItemSlot, byte itemSlotCount)
    {
        _items = new AdapterCollection(actualStorage.Items, firstItemSlot, itemSlotCount);
        _storage = actualStorage;
    }
}
