/*
 * Turns the NPCs picked by the server guide into anonymous objects for JSON: quests and crafting
 * results with English and Vietnamese names. Counts are capped, and flags tell the client when a
 * list was cut. Build walks the NPCs, Craft renders one crafting result and Ingredient renders one
 * required item.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using System.Globalization;
namespace RENVOLOR.Web.AdminPanel.API;
public static class WebsiteServerGuideExtrasProjection
{const int MaximumRows=32;const int MaximumIngredientRows=12;const int MaximumIngredientChoices=12;const int FullPercentage=100;
/// <summary>
/// Fetches one row past the cap so truncation is detected without counting everything: with 40
/// quests, 33 are taken, 32 emitted and questsTruncated is true; with exactly 32 the flag stays
/// false.
/// </summary>
public static object Build(IReadOnlyList<MonsterDefinition>npcs,bool antiCheatEnabled,bool activityLogEnabled,bool onlyValuableDrops,object?loot=null,object?availability=null){var quests=npcs.SelectMany(npc=>npc.Quests.Select(quest=>new{quest,npc})).Select(x=>{var quest=x.quest;var name=quest.Name;var designation=x.npc.Designation;return new{name=name.GetTranslation(CultureInfo.GetCultureInfo("en"),true),localizedName=name.GetTranslation(CultureInfo.GetCultureInfo("vi"),true),npcName=designation.GetTranslation(CultureInfo.GetCultureInfo("en"),true),localizedNpcName=designation.GetTranslation(CultureInfo.GetCultureInfo("vi"),true),level=quest.MinimumCharacterLevel,maximumLevel=quest.MaximumCharacterLevel,units=quest.RequiredStartMoney,characterClass=quest.QualifiedCharacter?.Name.GetTranslation(CultureInfo.GetCultureInfo("en"),true),localizedCharacterClass=quest.QualifiedCharacter?.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"),true)};}).Take(MaximumRows+1).ToArray();
// Only recipes that WebsiteCraftingQuote.UsesSettings accepts are included, and each result item
// with an active definition or a nonzero Reference becomes its own row.
var crafts=npcs.SelectMany(npc=>npc.ItemCraftings.Where(WebsiteCraftingQuote.UsesSettings).SelectMany(recipe=>recipe.SimpleCraftingSettings.ResultItems.Where(result=>result.ItemDefinition?.IsActive==true||result.Reference!=0).Select(result=>Craft(npc,recipe,result)))).Take(MaximumRows+1).ToArray();
return new{enableSystems=new{antiCheat=antiCheatEnabled,activityLog=activityLogEnabled,onlyValuableDrops},quests=quests.Take(MaximumRows).ToArray(),questsTruncated=quests.Length>MaximumRows,crafts=crafts.Take(MaximumRows).ToArray(),craftsTruncated=crafts.Length>MaximumRows,loot,availability};
}
/// <summary>
/// successPercent is null when NpcPriceDivisor is positive. The maximum success percent is capped
/// at 100: 150 gives 100, 80 stays 80, and 0 or less falls back to 100. The excellent chance is
/// reported only when the recipe uses the settings excellent roll. Ingredients are capped at 12
/// rows.
/// </summary>
static object Craft(MonsterDefinition npc,ItemCrafting recipe,ItemCraftingResultItem result){var craft=recipe.SimpleCraftingSettings;
    var english=CultureInfo.GetCultureInfo("en");var vietnamese=CultureInfo.GetCultureInfo("vi");
    var recipeName=recipe.Name;var npcName=npc.Designation;var resultItem=result.ItemDefinition;return new{recipeName=recipeName.GetTranslation(english,true),localizedRecipeName=recipeName.GetTranslation(vietnamese,true),npcName=npcName.GetTranslation(english,true),localizedNpcName=npcName.GetTranslation(vietnamese,true),itemName=resultItem?.Name.GetTranslation(english,true),localizedItemName=resultItem?.Name.GetTranslation(vietnamese,true),resultLevel=result.RandomMinimumLevel,resultMaximumLevel=result.RandomMaximumLevel,resultForcedLevel=result.AddLevel,variableResult=result.Reference!=0,
            successPercent=craft.NpcPriceDivisor>0?(int?)null:craft.SuccessPercent,maximumSuccessPercent=craft.MaximumSuccessPercent>0?Math.Min((int)craft.MaximumSuccessPercent,FullPercentage):FullPercentage,additionalMoney=craft.Money,additionalMoneyPerCeiling=craft.MoneyPerFinalSuccessPercentage,
            excellentPercent=WebsiteCraftingQuote.UsesSettingsExcellentRoll(recipe)?(int?)craft.ResultItemExcellentOptionChance:null,maximumExcellentOptions=craft.ResultItemMaxExcOptionCount,ingredients=craft.RequiredItems.Take(MaximumIngredientRows).Select(Ingredient).ToArray(),ingredientsTruncated=craft.RequiredItems.Count>MaximumIngredientRows};}
/// <summary>
/// An empty PossibleItems list is reported as anyItem. Inactive items are dropped before the
/// 13-item probe. One truncated flag covers both lists: it is set when more than 12 active items or
/// more than 12 required options exist.
/// </summary>
static object Ingredient(ItemCraftingRequiredItem required){var english=CultureInfo.GetCultureInfo("en");var vietnamese=CultureInfo.GetCultureInfo("vi");var items=required.PossibleItems.Where(item=>item.IsActive).Take(MaximumIngredientChoices+1).ToArray();return new{minimumAmount=required.MinimumAmount,maximumAmount=required.MaximumAmount,minimumItemLevel=required.MinimumItemLevel,maximumItemLevel=required.MaximumItemLevel,anyItem=required.PossibleItems.Count==0,truncated=items.Length>MaximumIngredientChoices||required.RequiredItemOptions.Count>MaximumIngredientChoices,items=items.Take(MaximumIngredientChoices).Select(item=>new{name=item.Name.GetTranslation(english,true),localizedName=item.Name.GetTranslation(vietnamese,true)}).ToArray(),options=required.RequiredItemOptions.Take(MaximumIngredientChoices).Select(option=>new{name=option.Name.GetTranslation(english,true),localizedName=option.Name.GetTranslation(vietnamese,true)}).ToArray()};}}
