/*
 * Returns the whole item-definition snapshot from ItemDefinitionStateStore as one JSON payload. It
 * adds a schema version, an item count and a catalog version, which is the latest UpdatedAtUtc of
 * all entries. Each entry's English and Vietnamese texts become language maps, and requirements of
 * zero or less are sent as null.
 */
using System.Linq;

using RENVOLOR.GameLogic.ItemDefinitions;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Anonymous item-definition snapshots for the website item grid and item search panel.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/items")]
public sealed class WebsiteItemsController : ControllerBase
{
    [HttpGet]
    public IActionResult Get()
    {
        Response.Headers.CacheControl = "no-store";

        var snapshot = ItemDefinitionStateStore.GetAll();
        // An empty snapshot gives a null catalogVersion, because Max over an empty sequence of
        // DateTime values would throw.
        DateTime? catalogVersion = snapshot.Count == 0 ? null : snapshot.Max(static entry => entry.UpdatedAtUtc);
        // Every requirement follows one rule. For example, LevelRequirement 0 gives level null,
        // and 40 gives 40. The name map is always present, though it may be empty. The tooltip map
        // is null only when both tooltip texts are blank.
        var payload = snapshot
            .Select(static entry => new
            {
                entry.Group,
                entry.Number,
                nameByLanguage = BuildLocalizedMap(entry.NameEn, entry.NameVi),
                entry.Width,
                entry.Height,
                entry.DropLevel,
                entry.MaximumItemLevel,
                entry.Durability,
                entry.BuyPrice,
                entry.DropsFromMonsters,
                requirements = new
                {
                    level = entry.LevelRequirement <= 0 ? (int?)null : entry.LevelRequirement,
                    strength = entry.StrengthRequirement <= 0 ? (int?)null : entry.StrengthRequirement,
                    agility = entry.AgilityRequirement <= 0 ? (int?)null : entry.AgilityRequirement,
                    vitality = entry.VitalityRequirement <= 0 ? (int?)null : entry.VitalityRequirement,
                    energy = entry.EnergyRequirement <= 0 ? (int?)null : entry.EnergyRequirement,
                    leadership = entry.LeadershipRequirement <= 0 ? (int?)null : entry.LeadershipRequirement
                },
                entry.GlowColor,
                tooltipTextByLanguage = string.IsNullOrWhiteSpace(entry.TooltipTextEn) && string.IsNullOrWhiteSpace(entry.TooltipTextVi)
                    ? null
                    : BuildLocalizedMap(entry.TooltipTextEn, entry.TooltipTextVi),
                entry.ModelSourceGroup,
                entry.ModelSourceNumber,
                entry.UpdatedAtUtc
            })
            .ToList();

        return Ok(new
        {
            schemaVersion = 1,
            catalogVersion,
            count = payload.Count,
            items = payload
        });
    }

    /// <summary>
    /// Adds the "en" and "vi" keys only for texts that are not null or whitespace, and trims each
    /// value. For example, ("  Sword ", "") gives {"en":"Sword"}.
    /// </summary>
    private static Dictionary<string, string> BuildLocalizedMap(string en, string vi)
    {
        Dictionary<string, string> values = new(StringComparer.Ordinal);

        if (!string.IsNullOrWhiteSpace(en))
            values["en"] = en.Trim();

        if (!string.IsNullOrWhiteSpace(vi))
            values["vi"] = vi.Trim();

        return values;
    }
}
