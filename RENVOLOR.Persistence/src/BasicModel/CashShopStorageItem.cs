/*
 * Persistence subtype of the cash shop storage item entity that maps IIdentifiable.Id onto the
 * inherited Id, so equality and hashing use that Id, and Convert returns the same instance.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

public class CashShopStorageItem : RENVOLOR.DataModel.Entities.CashShopStorageItem, IIdentifiable, IConvertibleTo<CashShopStorageItem>
{
    Guid IIdentifiable.Id { get => this.Id; set => this.Id = value; }
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    public CashShopStorageItem Convert()
    {
        return this;
    }
}
