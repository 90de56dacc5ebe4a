/*
 * Exposes the store slot range of a character's inventory as a storage that refuses new items
 * while the character's store is open. The open flag is kept on the character, not here. The lock
 * is only handed out to callers; this class never acquires it.
 */
using System.Threading.Tasks;
using Nito.AsyncEx;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic
{
    public class ShopStorage : Storage, IShopStorage
    {
        private readonly Character character;
        private readonly AsyncLock storeLock = new AsyncLock();

        /// <summary>
        /// Throws if the character has no inventory. The adapter limits the base storage to
        /// StoreSize slots, starting at the first store item slot index.
        /// </summary>
        public ShopStorage(Character character)
            : base(size: InventoryConstants.StoreSize, firstSlotOffset: 0, itemSlotStart: InventoryConstants.FirstStoreItemSlotIndex, storage: new ItemStorageAdapter(character.Inventory ?? throw Error.NotInitializedProperty(character, nameof(character.Inventory)), InventoryConstants.FirstStoreItemSlotIndex, InventoryConstants.StoreSize))
        {
            this.character = character;
        }

        public AsyncLock StoreLock => storeLock;

        public bool StoreOpen
        {
            get
            {
                return character.IsStoreOpened;
            }

            set
            {
                character.IsStoreOpened = value;
            }
        }

        public override ValueTask<bool> AddItemAsync(byte slot, Item item)
        {
            return AddItemIfStoreClosedAsync(slot, item);
        }

        private async ValueTask<bool> AddItemIfStoreClosedAsync(byte slot, Item item)
        {
            // While the store is open this returns false without reaching the base storage.
            if (StoreOpen)
            {
                return false;
            }

            return await base.AddItemAsync(slot, item).ConfigureAwait(false);
        }
    }
}
