namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCodeAttribute("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition>
{
public ItemDefinitionReferenceResolvingConverter(global::System.Type[] ignoredTypes)
 : base(PropertyDescriptions, ignoredTypes)
{
}

protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition target, global::System.Text.Json.JsonSerializerOptions options)
{
switch (index)
{
case 0:
{
global::System.Guid value = ReadValue<global::System.Guid>(ref reader, options);
target.Id = value;
return;
}
case 4:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.ItemSlotId = value;
return;
}

return;
}
case 5:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType?>(ref reader, options);
if (value is not null)
{
target.RawItemSlot = value;
return;
}

return;
}
case 6:
{
global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType? value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType?>(ref reader, options);
if (value is not null)
{
target.ItemSlot = value;
return;
}

return;
}
case 7:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.StatProfileId = value;
return;
}

return;
}
case 8:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile?>(ref reader, options);
if (value is not null)
{
target.RawStatProfile = value;
return;
}

return;
}
case 9:
{
global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile? value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile?>(ref reader, options);
if (value is not null)
{
target.StatProfile = value;
return;
}

return;
}
case 10:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.PriceDefinitionId = value;
return;
}

return;
}
case 11:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition?>(ref reader, options);
if (value is not null)
{
target.RawPriceDefinition = value;
return;
}

return;
}
case 12:
{
global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition? value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition?>(ref reader, options);
if (value is not null)
{
target.PriceDefinition = value;
return;
}

return;
}
case 13:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.ConsumeEffectId = value;
return;
}

return;
}
case 14:
{
global::RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition?>(ref reader, options);
if (value is not null)
{
target.RawConsumeEffect = value;
return;
}

return;
}
case 15:
{
global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition? value = ReadValue<global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition?>(ref reader, options);
if (value is not null)
{
target.ConsumeEffect = value;
return;
}

return;
}
case 16:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.SkillId = value;
return;
}

return;
}
case 17:
{
global::RENVOLOR.Persistence.EntityFramework.Model.Skill? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.Skill?>(ref reader, options);
if (value is not null)
{
target.RawSkill = value;
return;
}

return;
}
case 18:
{
global::RENVOLOR.DataModel.Configuration.Skill? value = ReadValue<global::RENVOLOR.DataModel.Configuration.Skill?>(ref reader, options);
if (value is not null)
{
target.Skill = value;
return;
}

return;
}
case 22:
{
short value = ReadValue<short>(ref reader, options);
target.Number = value;
return;
}
case 23:
{
byte value = ReadValue<byte>(ref reader, options);
target.ExcellentBonus = value;
return;
}
case 24:
{
bool value = ReadValue<bool>(ref reader, options);
target.ExcellentRaisesLevel = value;
return;
}
case 25:
{
byte value = ReadValue<byte>(ref reader, options);
target.Width = value;
return;
}
case 26:
{
byte value = ReadValue<byte>(ref reader, options);
target.Height = value;
return;
}
case 27:
{
bool value = ReadValue<bool>(ref reader, options);
target.DropsFromMonsters = value;
return;
}
case 28:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsAmmunition = value;
return;
}
case 29:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsBoundToCharacter = value;
return;
}
case 30:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsQuestItem = value;
return;
}
case 31:
{
int value = ReadValue<int>(ref reader, options);
target.StorageLimitPerCharacter = value;
return;
}
case 32:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsTradable = value;
return;
}
case 33:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsDroppable = value;
return;
}
case 34:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsStorable = value;
return;
}
case 35:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsSellableToNpc = value;
return;
}
case 36:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsPersonalStoreSellable = value;
return;
}
case 37:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsRepairable = value;
return;
}
case 38:
{
global::RENVOLOR.Interfaces.LocalizedString value = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
target.Name = value;
return;
}
case 39:
{
bool value = ReadValue<bool>(ref reader, options);
target.IsActive = value;
return;
}
case 40:
{
global::RENVOLOR.DataModel.Configuration.GameVersion value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameVersion>(ref reader, options);
target.IntroducedIn = value;
return;
}
case 41:
{
byte value = ReadValue<byte>(ref reader, options);
target.DropLevel = value;
return;
}
case 42:
{
byte? value = ReadValue<byte?>(ref reader, options);
if (value is not null)
{
target.MaximumDropLevel = value;
return;
}

return;
}
case 43:
{
byte value = ReadValue<byte>(ref reader, options);
target.MaximumItemLevel = value;
return;
}
case 44:
{
byte value = ReadValue<byte>(ref reader, options);
target.Durability = value;
return;
}
case 45:
{
byte value = ReadValue<byte>(ref reader, options);
target.Group = value;
return;
}
case 46:
{
int value = ReadValue<int>(ref reader, options);
target.Value = value;
return;
}
case 47:
{
string? value = ReadValue<string?>(ref reader, options);
if (value is not null)
{
target.PetExperienceFormula = value;
return;
}

return;
}
case 48:
{
int value = ReadValue<int>(ref reader, options);
target.MaximumSockets = value;
return;
}
}

throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
}

protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition target, global::System.Text.Json.JsonSerializerOptions options)
{
switch (index)
{
case 1:
{
global::RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement?>(ref reader, options);
if (value is not null)
{
var collection = target.RawRequirements;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
case 2:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition?>(ref reader, options);
if (value is not null)
{
var collection = target.RawBasePowerUpAttributes;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
case 3:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup?>(ref reader, options);
if (value is not null)
{
var collection = target.RawDropItems;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
case 19:
{
global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass?>(ref reader, options);
if (value is not null)
{
var collection = target.QualifiedCharacters;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
case 20:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition?>(ref reader, options);
if (value is not null)
{
var collection = target.PossibleItemOptions;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
case 21:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup?>(ref reader, options);
if (value is not null)
{
var collection = target.PossibleItemSetGroups;
if (!collection.Contains(value))
{
collection.Add(value);
return;
}
}

return;
}
}

throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
}

private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
[
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawRequirements", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeRequirement), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawBasePowerUpAttributes", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemBasePowerUpDefinition), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawDropItems", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDropItemGroup), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ItemSlotId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawItemSlot", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSlotType), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ItemSlot", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("StatProfileId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawStatProfile", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemStatProfile), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("StatProfile", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PriceDefinitionId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawPriceDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemPriceDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PriceDefinition", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ConsumeEffectId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawConsumeEffect", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.MagicEffectDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ConsumeEffect", typeof(global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SkillId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawSkill", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.Skill), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Skill", typeof(global::RENVOLOR.DataModel.Configuration.Skill), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("QualifiedCharacters", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PossibleItemOptions", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemOptionDefinition), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PossibleItemSetGroups", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemSetGroup), true),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Number", typeof(short), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ExcellentBonus", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ExcellentRaisesLevel", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Width", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Height", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DropsFromMonsters", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsAmmunition", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsBoundToCharacter", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsQuestItem", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("StorageLimitPerCharacter", typeof(int), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsTradable", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsDroppable", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsStorable", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsSellableToNpc", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsPersonalStoreSellable", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsRepairable", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsActive", typeof(bool), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IntroducedIn", typeof(global::RENVOLOR.DataModel.Configuration.GameVersion), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DropLevel", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MaximumDropLevel", typeof(byte?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MaximumItemLevel", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Durability", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Group", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Value", typeof(int), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("PetExperienceFormula", typeof(string), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MaximumSockets", typeof(int), false),
];
}
