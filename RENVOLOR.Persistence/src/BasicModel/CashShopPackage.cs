/*
 * Persistence subtype of the cash shop package that adds a Guid identity and keeps its products in
 * a list of this layer's CashShopProduct, serialized as "products". The inherited Products, hidden
 * from JSON, is a CollectionAdapter over that list, so base-typed code and the serializer work on
 * one store. Clone and AssignValuesOf copy through the base and then set the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

public class CashShopPackage : RENVOLOR.DataModel.Configuration.CashShopPackage, IIdentifiable, IConvertibleTo<CashShopPackage>
{
    public Guid Id { get; set; }

    [JsonPropertyName("products")]
    public ICollection<CashShopProduct> RawProducts { get; } = new List<CashShopProduct>();
    
    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CashShopProduct> Products
    {
        // Built lazily on the first read and stored in base.Products, so every later read reuses
        // the same adapter over RawProducts.
        get => base.Products ?? (base.Products = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CashShopProduct, CashShopProduct>(this.RawProducts));
        // The setter is protected, so outside code changes the products only through the
        // collection itself, never by replacing it.
        protected set
        {
            this.Products.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CashShopProduct item in value)
            {
                this.Products.Add(item);
            }
        }
    }

    public override RENVOLOR.DataModel.Configuration.CashShopPackage Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        CashShopPackage o = new CashShopPackage();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CashShopPackage other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
        return this.Id.GetHashCode();
    }

    public CashShopPackage Convert()
    {
        return this;
    }
}
