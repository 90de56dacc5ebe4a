/*
 * Persistence subtype of the cash shop configuration that adds a Guid identity and keeps its
 * packages in a list of this layer's CashShopPackage, serialized as "packages". The inherited
 * Packages, hidden from JSON, is a CollectionAdapter over that list, so base-typed code and the
 * serializer share one store. Clone and AssignValuesOf copy through the base and then set the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

public class CashShopConfiguration : RENVOLOR.DataModel.Configuration.CashShopConfiguration, IIdentifiable, IConvertibleTo<CashShopConfiguration>
{
    public Guid Id { get; set; }

    [JsonPropertyName("packages")]
    public ICollection<CashShopPackage> RawPackages { get; } = new List<CashShopPackage>();
    
    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Configuration.CashShopPackage> Packages
    {
        // The adapter is built on the first read and kept in base.Packages, so later reads return
        // the same wrapper over RawPackages.
        get => base.Packages ?? (base.Packages = new CollectionAdapter<RENVOLOR.DataModel.Configuration.CashShopPackage, CashShopPackage>(this.RawPackages));
        protected set
        {
            // Clearing first makes the setter replace the contents of the existing collection
            // instead of swapping in a new one.
            this.Packages.Clear();
            foreach (RENVOLOR.DataModel.Configuration.CashShopPackage item in value)
            {
                this.Packages.Add(item);
            }
        }
    }

    public override RENVOLOR.DataModel.Configuration.CashShopConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        CashShopConfiguration o = new CashShopConfiguration();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CashShopConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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

    public CashShopConfiguration Convert()
    {
        return this;
    }
}
