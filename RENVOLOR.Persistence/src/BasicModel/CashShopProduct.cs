/*
 * Persistence subtype of the cash shop product that adds a Guid identity and serializes its item
 * definition as "itemDefinition" through a property typed with this layer's ItemDefinition, while
 * the inherited property is hidden from JSON. Clone creates an instance of this type and fills it
 * through AssignValuesOf, which copies the base values and then sets the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence.Json;

public class CashShopProduct : RENVOLOR.DataModel.Configuration.CashShopProduct, IIdentifiable, IConvertibleTo<CashShopProduct>
{
    public Guid Id { get; set; }

    [JsonPropertyName("itemDefinition")]
    public ItemDefinition? RawItemDefinition
    {
        // Yields null when the stored definition is not this layer's ItemDefinition, so such a
        // value is not written.
        get => this.ItemDefinition as ItemDefinition;
        set => this.ItemDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? ItemDefinition
    {
        get => base.ItemDefinition;
        set => base.ItemDefinition = value;
    }

    public override RENVOLOR.DataModel.Configuration.CashShopProduct Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        CashShopProduct o = new CashShopProduct();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CashShopProduct other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    public override int GetHashCode()
    {
        // The hash uses only the Id, matching Equals.
        return this.Id.GetHashCode();
    }

    public CashShopProduct Convert()
    {
        return this;
    }
}
