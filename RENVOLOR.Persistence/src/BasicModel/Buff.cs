/*
 * Persistence subtype of the buff that adds a Guid identity and serializes its magic effect
 * definition as "magicEffectDefinition" through a property typed with this layer's
 * MagicEffectDefinition, while the inherited property is hidden from JSON. Clone builds a new
 * instance of this type and fills it through AssignValuesOf, which copies the base values and then
 * sets the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

public class Buff : RENVOLOR.DataModel.Configuration.Buff, IIdentifiable, IConvertibleTo<Buff>
{
    public Guid Id { get; set; }

    [JsonPropertyName("magicEffectDefinition")]
    public MagicEffectDefinition? RawMagicEffectDefinition
    {
        get => this.MagicEffectDefinition as MagicEffectDefinition;
        set => this.MagicEffectDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDefinition
    {
        get => base.MagicEffectDefinition;
        set => base.MagicEffectDefinition = value;
    }

    public override RENVOLOR.DataModel.Configuration.Buff Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        Buff o = new Buff();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.Buff other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even one of another type; other
        // objects fall back to the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    public Buff Convert()
    {
        return this;
    }
}
