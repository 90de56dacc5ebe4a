using System;
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using System.Text.Json.Serialization;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Display data for a pending or applied cash-shop coin grant.
/// </summary>
/// <param name="Amount">
/// The coin change.
/// </param>
/// <param name="AppliedAt">When the grant was credited to the character; <see langword="null"/> while pending.</param>
public record CashShopCoinGrantInfo(
	Guid Id,
	[property: JsonConverter(typeof(JsonStringEnumConverter))]
	CashShopCoinType CoinType,
	int Amount,
	string Reason,
	string GrantedBy,
	string Reference,
	DateTime CreatedAt,
	DateTime? AppliedAt
) {

	/// <summary>Builds the display record from a grant.</summary>
	/// <param name="grant">The grant.</param>
	/// <returns>The display record.</returns>
	public static CashShopCoinGrantInfo From(CashShopCoinGrant grant) {
		// Arguments are positional. Swapping same-typed fields such as Reason, GrantedBy and
		// Reference would still compile but mislabel the data.
		return new CashShopCoinGrantInfo(
			grant.GetId(),
			grant.CoinType,
			grant.Amount,
			grant.Reason,
			grant.GrantedBy,
			grant.Reference,
			grant.CreatedAt,
			grant.AppliedAt
		);
	}
}
