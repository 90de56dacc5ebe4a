/*
 * Fingerprints a VIP offer as the SHA-256 hex of a JSON array. The array holds the account, the
 * offer terms, the previous end time and every level setting. Create builds it from live
 * configuration and FromIntent from a stored intent, listing values in the same order. Equal
 * inputs therefore give equal tokens, and any changed price or level setting changes the token.
 */
using System.Security.Cryptography;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.Vip
{
    public static class VipOfferToken
    {
        public static string Create(Guid accountId, VipLevel level, VipOffer offer, DateTime? previousUntilUtc)
            => Hash([accountId, level.Id, offer.Days, offer.Price, offer.CoinType, previousUntilUtc, level.NameEn, level.NameVi, level.ExperiencePercent, level.ZenPercent, level.DailyCoins, level.DailyCoinType]);

        public static string FromIntent(VipWalletIntent intent)
            => Hash([
                intent.AccountId,
                intent.Plan.LevelId,
                intent.Plan.Days,
                intent.Plan.Price,
                intent.Plan.CoinType,
                intent.Plan.PreviousUntilUtc,
                intent.NameEn,
                intent.NameVi,
                intent.ExperiencePercent,
                intent.ZenPercent,
                intent.DailyCoins,
                intent.DailyCoinType
            ]);

        /// <summary>
        /// A 32-byte digest becomes 64 uppercase hex characters, the length VipGameRequest
        /// requires.
        /// </summary>
        private static string Hash(object[] values)
            => Convert.ToHexString(SHA256.HashData(JsonSerializer.SerializeToUtf8Bytes(values)));
    }
}
