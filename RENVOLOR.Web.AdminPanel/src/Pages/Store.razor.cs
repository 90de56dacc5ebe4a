/*
 * Pairs a merchant definition with its location text and map names for one row of the store
 * listing.
 */
using System.Collections.Generic;

using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    public sealed record MerchantShopRow(MonsterDefinition Merchant, string Locations, IReadOnlyList<string> Maps)
    {
        public string Name => this.Merchant.Designation.ToString() ?? string.Empty;
        /// <summary>
        /// Zero when the merchant has no store.
        /// </summary>
        public int Count => this.Merchant.MerchantStore?.Items.Count ?? 0;
    }
}
