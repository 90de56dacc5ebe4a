/*
 * Keeps an editable copy of a shop's items next to a baseline copied once at construction, with
 * snapshot-based undo and redo. Callers edit Storage directly and then call Record, which pushes
 * the previous checkpoint onto the undo stack and clears the redo stack. Undo and Redo swap the
 * current contents with a stored snapshot. Summary compares the current items with the baseline by
 * Key, and IsValid checks each item's fields and that footprints fit the warehouse grid without
 * overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.AdminPanel.Operations
{
    public sealed class ShopDraft
    {
        /// <summary>
        /// Record drops the oldest snapshot once the undo stack already holds this many.
        /// </summary>
        private const int HistoryLimit = 100;
        private readonly List<ShopItemDraft> _baseline;
        /// <summary>
        /// Storage contents as of the last Record, Undo, Redo or Discard; Record compares against
        /// it so that an unchanged state adds no history.
        /// </summary>
        private List<ShopItemDraft> _checkpoint;
        private readonly Stack<List<ShopItemDraft>> _undo = new();
        private readonly Stack<List<ShopItemDraft>> _redo = new();

        public ShopDraftStorage Storage { get; } = new();

        public ShopDraft(ItemStorage source)
        {
            _baseline = source.Items.Select(i => ShopItemDraft.Copy(i, false)).ToList();
            // Set copies again, so Storage never holds the same instances as _baseline.
            Set(_baseline);
            _checkpoint = Snapshot();
        }

        public IEnumerable<ShopItemDraft> Items => Storage.Items.Cast<ShopItemDraft>();

        public bool CanUndo => _undo.Count > 0;
        public bool CanRedo => _redo.Count > 0;

        public ShopChangeSummary Summary
        {
            get
            {
                // ToDictionary throws if two items share a Key.
                var current = Items.ToDictionary(i => i.Key);
                var original = _baseline.ToDictionary(i => i.Key);
                // Example: baseline keys {1,2} and current keys {2,3}, with item 2 in a new slot,
                // gives 1 added, 1 removed and 1 moved.
                return new ShopChangeSummary(
                    current.Keys.Except(original.Keys).Count(),
                    original.Keys.Except(current.Keys).Count(),
                    current.Count(p => original.TryGetValue(p.Key, out var a) && a.ItemSlot != p.Value.ItemSlot),
                    current.Count(p => original.TryGetValue(p.Key, out var a) && a.Signature(false) != p.Value.Signature(false)));
            }
        }

        public void Record()
        {
            var next = Snapshot();
            if (Same(_checkpoint, next))
            {
                return;
            }

            if (_undo.Count >= HistoryLimit)
            {
                // A Stack enumerates newest first, so Take keeps the 99 newest. Reverse lets
                // pushing rebuild them in their original order, without the oldest.
                var old = _undo.Take(HistoryLimit - 1).Reverse().ToArray();
                _undo.Clear();
                foreach (var snapshot in old)
                {
                    _undo.Push(snapshot);
                }
            }
            _undo.Push(_checkpoint);
            // A new edit makes the redo branch meaningless.
            _redo.Clear();
            _checkpoint = next;
        }

        public void Undo() => Restore(_undo, _redo);

        public void Redo() => Restore(_redo, _undo);

        public void Discard()
        {
            Set(_baseline);
            _undo.Clear();
            _redo.Clear();
            _checkpoint = Snapshot();
        }

        public void CopyFrom(ItemStorage source)
        {
            Storage.Items.Clear();
            foreach (var item in source.Items)
            {
                Storage.Items.Add(ShopItemDraft.Copy(item, true));
            }
            // The whole replacement becomes a single undo step.
            Record();
        }

        public ShopDraft Fork()
        {
            var baseline = new ShopDraftStorage();
            foreach (var item in _baseline)
            {
                baseline.Items.Add(ShopItemDraft.Copy(item, false));
            }
            var result = new ShopDraft(baseline);
            // Recording after Set makes the fork's current items one undo step above the baseline,
            // unless they equal it.
            result.Set(Items);
            result.Record();
            return result;
        }

        /// <summary>
        /// Tells whether the source still matches what this draft started from.
        /// </summary>
        public bool MatchesSource(ItemStorage source) =>
            Same(_baseline, source.Items.Select(i => ShopItemDraft.Copy(i, false)).ToList());

        public bool IsValid()
        {
            // Every cell index already covered by an earlier item; an empty shop is valid.
            var owned = new HashSet<int>();
            foreach (var item in Items)
            {
                var definition = item.Definition;
                if (definition is null || definition.Width <= 0 || definition.Height <= 0 ||
                    item.Level > definition.MaximumItemLevel || !double.IsFinite(item.Durability) || item.Durability < 0 ||
                    item.SocketCount < 0 || item.SocketCount > definition.MaximumSockets ||
                    item.ItemOptions.Any(o => o.ItemOption is null || o.Level < 0))
                {
                    return false;
                }
                var col = item.ItemSlot % InventoryConstants.RowSize;
                var row = item.ItemSlot / InventoryConstants.RowSize;
                if (col + definition.Width > InventoryConstants.RowSize || row + definition.Height > InventoryConstants.WarehouseRows)
                {
                    return false;
                }
                for (var y = 0; y < definition.Height; y++)
                {
                    for (var x = 0; x < definition.Width; x++)
                    {
                        // A 2x2 item at slot s claims s, s+1, s+RowSize and s+RowSize+1; if any of
                        // these is already claimed, the items overlap.
                        if (!owned.Add(item.ItemSlot + y * InventoryConstants.RowSize + x))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The comparison ignores order by sorting both sides by Key, so the same items in any
        /// order are equal.
        /// </summary>
        private static bool Same(IReadOnlyList<ShopItemDraft> left, IReadOnlyList<ShopItemDraft> right) =>
            left.Count == right.Count && left.OrderBy(i => i.Key).Zip(right.OrderBy(i => i.Key))
                .All(p => p.First.Key == p.Second.Key && p.First.Signature(true) == p.Second.Signature(true));

        private List<ShopItemDraft> Snapshot() => Items.Select(i => ShopItemDraft.Copy(i, false)).ToList();

        private void Set(IEnumerable<ShopItemDraft> items)
        {
            Storage.Items.Clear();
            foreach (var item in items)
            {
                Storage.Items.Add(ShopItemDraft.Copy(item, false));
            }
        }

        private void Restore(Stack<List<ShopItemDraft>> from, Stack<List<ShopItemDraft>> to)
        {
            // An empty stack leaves everything unchanged.
            if (!from.TryPop(out var snapshot))
            {
                return;
            }
            // Saving the current state on the opposite stack lets an Undo be reversed by a Redo,
            // and the reverse.
            to.Push(Snapshot());
            Set(snapshot);
            _checkpoint = Snapshot();
        }
    }

    /// <summary>
    /// Starts with an empty item list. Items read through ShopDraft are cast to ShopItemDraft, so
    /// only such items may be added.
    /// </summary>
    public sealed class ShopDraftStorage : ItemStorage
    {
        public ShopDraftStorage()
        {
            Items = new List<Item>();
        }
    }
}
