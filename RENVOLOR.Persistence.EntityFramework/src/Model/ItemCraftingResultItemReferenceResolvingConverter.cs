namespace RENVOLOR.Persistence.EntityFramework.Model;

[System.CodeDom.Compiler.GeneratedCodeAttribute("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemCraftingResultItemReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem>
{
public ItemCraftingResultItemReferenceResolvingConverter(global::System.Type[] ignoredTypes)
 : base(PropertyDescriptions, ignoredTypes)
{
}

protected override void ReadPropertyValue(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem target, global::System.Text.Json.JsonSerializerOptions options)
{
switch (index)
{
case 0:
{
global::System.Guid value = ReadValue<global::System.Guid>(ref reader, options);
target.Id = value;
return;
}
case 1:
{
global::System.Guid? value = ReadValue<global::System.Guid?>(ref reader, options);
if (value is not null)
{
target.ItemDefinitionId = value;
return;
}

return;
}
case 2:
{
global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition? value = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition?>(ref reader, options);
if (value is not null)
{
target.RawItemDefinition = value;
return;
}

return;
}
case 3:
{
global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? value = ReadValue<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition?>(ref reader, options);
if (value is not null)
{
target.ItemDefinition = value;
return;
}

return;
}
case 4:
{
byte value = ReadValue<byte>(ref reader, options);
target.RandomMinimumLevel = value;
return;
}
case 5:
{
byte value = ReadValue<byte>(ref reader, options);
target.RandomMaximumLevel = value;
return;
}
case 6:
{
byte? value = ReadValue<byte?>(ref reader, options);
if (value is not null)
{
target.Durability = value;
return;
}

return;
}
case 7:
{
byte value = ReadValue<byte>(ref reader, options);
target.Reference = value;
return;
}
case 8:
{
byte value = ReadValue<byte>(ref reader, options);
target.AddLevel = value;
return;
}
}

throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
}

protected override void ReadCollectionItem(int index, ref global::System.Text.Json.Utf8JsonReader reader, global::RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem target, global::System.Text.Json.JsonSerializerOptions options)
{
throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
}

private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions =
[
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ItemDefinitionId", typeof(global::System.Guid?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RawItemDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ItemDefinition", typeof(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RandomMinimumLevel", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RandomMaximumLevel", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Durability", typeof(byte?), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Reference", typeof(byte), false),
new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("AddLevel", typeof(byte), false),
];
}
