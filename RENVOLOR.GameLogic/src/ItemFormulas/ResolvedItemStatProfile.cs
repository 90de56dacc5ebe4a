/*
 * Resolves the stat settings for one item by layering the item's own stat profile over the
 * configuration's default profile. Of finds the default profile by name and throws if it is
 * absent. It keeps the item's profile only when that profile is set and is a different object from
 * the default, so every lookup reads the item profile first and then falls back to the default.
 * Scalar settings fall back to 0 when neither profile sets them. Term parts fall back per
 * attribute and per side whenever the item profile's part has the default state.
 */
namespace RENVOLOR.GameLogic.ItemFormulas;

using System;
using System.Collections.Generic;
using System.Linq;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

/// <summary>An item stat profile with per-item overrides merged over a base profile.</summary>
public sealed class ResolvedItemStatProfile
{
	/// <summary>
	/// This is null when the item has no profile or uses the default profile object itself; lookups
	/// then go straight to defaultProfile.
	/// </summary>
	private readonly ItemStatProfile? profile;
	private readonly ItemStatProfile defaultProfile;

	internal ResolvedItemStatProfile(ItemStatProfile? profile, ItemStatProfile defaultProfile)
	{
		this.profile = profile;
		this.defaultProfile = defaultProfile;
	}

	/// <summary>
	/// The fallback order is: the item profile's value, then the default profile's value, then 0.
	/// The two properties below follow the same order.
	/// </summary>
	public int LevelPerItemLevel => this.profile?.LevelPerItemLevel ?? this.defaultProfile.LevelPerItemLevel ?? 0;

	public int ExcellentLevelAdd => this.profile?.ExcellentLevelAdd ?? this.defaultProfile.ExcellentLevelAdd ?? 0;

	public int StrengthPerOptionLevel => this.profile?.StrengthPerOptionLevel ?? this.defaultProfile.StrengthPerOptionLevel ?? 0;

	public static ResolvedItemStatProfile Of(ItemDefinition definition, GameConfiguration gameConfiguration)
	{
		ItemStatProfile defaultProfile = DefaultProfileOf(gameConfiguration)
			?? throw new InvalidOperationException($"The game configuration has no item stat profile named '{ItemStatProfile.DefaultName}'. "
				+ "Apply the pending configuration updates on the update page of the admin panel.");
		ItemStatProfile? profile = definition.StatProfile;

		return new ResolvedItemStatProfile(profile is null || ReferenceEquals(profile, defaultProfile) ? null : profile, defaultProfile);
	}

	/// <summary>Whether the default item stat profile exists in the configuration.</summary>
	public static bool HasDefaultProfile(GameConfiguration gameConfiguration)
	{
		return DefaultProfileOf(gameConfiguration) is not null;
	}

	/// <summary>The wearable items without a stat profile, in definition order.</summary>
	public static IReadOnlyList<ItemDefinition> GetWearableItemsWithoutProfile(GameConfiguration gameConfiguration)
	{
		// Here a non-null ItemSlot is what marks an item as wearable. ToList returns a copied
		// list, so later changes to Items do not change the result.
		return gameConfiguration.Items.Where(static definition => definition.ItemSlot is not null && definition.StatProfile is null).ToList();
	}

	public ItemRequirementFormula? GetRequirementFormula(AttributeDefinition attribute)
	{
		// Within each profile the first matching formula wins. If the item profile has no formula
		// for the attribute, the default profile's formula is used, or null if that has none
		// either.
		return this.profile?.RequirementFormulas.FirstOrDefault(formula => formula.Attribute == attribute)
			?? this.defaultProfile.RequirementFormulas.FirstOrDefault(formula => formula.Attribute == attribute);
	}

	public ItemStatTermPart GetExcellentPart(AttributeDefinition attribute)
	{
		return this.GetPart(attribute, ancient: false);
	}

	public ItemStatTermPart GetAncientPart(AttributeDefinition attribute)
	{
		return this.GetPart(attribute, ancient: true);
	}

	private static ItemStatProfile? DefaultProfileOf(GameConfiguration gameConfiguration)
	{
		// Matching is by name only, so if several profiles share DefaultName, the first one is
		// used.
		return gameConfiguration.ItemStatProfiles.FirstOrDefault(static candidate => candidate.Name == ItemStatProfile.DefaultName);
	}

	private static ItemStatTermPart GetPart(ItemStatProfile? profile, AttributeDefinition attribute, bool ancient)
	{
		ItemStatTerms? terms = profile?.StatTerms.FirstOrDefault(termsOfAttribute => termsOfAttribute.Attribute == attribute);

		if (terms is null)
		{
			// When there are no terms for the attribute, this returns default(ItemStatTermPart):
			// default state and all numbers zero. The instance GetPart treats that as unset.
			return default;
		}

		return ancient
			? new ItemStatTermPart(terms.AncientState, terms.AncientTimes, terms.AncientAdd, terms.AncientDropLevelDivisor, terms.AncientAfterLevelBonus)
			: new ItemStatTermPart(terms.ExcellentState, terms.ExcellentTimes, terms.ExcellentAdd, terms.ExcellentDropLevelDivisor, false);
	}

	/// <summary>Uses the package config when its term part is set, otherwise the base.</summary>
	private ItemStatTermPart GetPart(AttributeDefinition attribute, bool ancient)
	{
		ItemStatTermPart part = GetPart(this.profile, attribute, ancient);

		// Fallback is decided per part, so an item profile can set an attribute's excellent part
		// and leave its ancient part to the default profile. A part whose stored state equals the
		// default state also falls back.
		return part.State == default(ItemStatTermState) ? GetPart(this.defaultProfile, attribute, ancient) : part;
	}
}
