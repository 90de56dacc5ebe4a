/*
 * Holds one pending reward as plain settable properties with defaults, so System.Text.Json can
 * serialize it; only the computed HasGoods flag is left out of the serialized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;


namespace RENVOLOR.GameLogic.PlugIns.Onboarding
{
	/// <summary>
	/// One reward the server owes a player but has not yet handed over.
	/// </summary>
	public sealed class OnboardingOwedReward
	{
		public string StepId { get; set; }

		public string Kind { get; set; } = "step";

		public string TitleEn { get; set; } = string.Empty;
		public string TitleVi { get; set; } = string.Empty;

		public string Reason { get; set; } = string.Empty;

		public string Login { get; set; } = string.Empty;

		public List<StarterKitItem> Items { get; set; } = new();

		public int Zen { get; set; }

		public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Coin;
		
		public int Coins { get; set; }

		public bool CoinsGiven { get; set; }

		public int BuffMinutes { get; set; }

		public short BuffItemGroup { get; set; }

		public short BuffItemNumber { get; set; }

		public DateTime EarnedAtUtc { get; set; }

		/// <summary>
		/// True when Zen, buff minutes or any item count is positive; Coins is not checked, so a
		/// reward carrying only coins reports false.
		/// </summary>
		[JsonIgnore]
		public bool HasGoods
			=> Zen > 0 || BuffMinutes > 0 || Items.Any(i => i.Count > 0);

		public string Reference { get; set; } = string.Empty;
	}
}
