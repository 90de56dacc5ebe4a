/*
 * Persistence subtype of the battle zone definition that adds a Guid identity and exposes the
 * ground and both goal rectangles to JSON. Each rectangle has a Raw property, named "ground",
 * "leftGoal" or "rightGoal" and typed with this layer's Rectangle, beside an overridden base
 * property marked JsonIgnore, so each rectangle is serialized once; both views read and write the
 * same base value. Clone and AssignValuesOf copy through the base, then set the Id that Equals and
 * GetHashCode compare.
 */
namespace RENVOLOR.Persistence.BasicModel;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.Json;

public class BattleZoneDefinition : RENVOLOR.DataModel.Configuration.BattleZoneDefinition, IIdentifiable, IConvertibleTo<BattleZoneDefinition>
{
    public Guid Id { get; set; }

    [JsonPropertyName("ground")]
    public Rectangle? RawGround
    {
        // Yields null for a rectangle that is not this layer's Rectangle, so that rectangle is
        // left out of the JSON.
        get => this.Ground as Rectangle;
        set => this.Ground = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Rectangle? Ground
    {
        get => base.Ground;
        set => base.Ground = value;
    }

    [JsonPropertyName("leftGoal")]
    public Rectangle? RawLeftGoal
    {
        get => this.LeftGoal as Rectangle;
        set => this.LeftGoal = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Rectangle? LeftGoal
    {
        get => base.LeftGoal;
        set => base.LeftGoal = value;
    }

    [JsonPropertyName("rightGoal")]
    public Rectangle? RawRightGoal
    {
        get => this.RightGoal as Rectangle;
        set => this.RightGoal = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.Rectangle? RightGoal
    {
        get => base.RightGoal;
        set => base.RightGoal = value;
    }

    public override RENVOLOR.DataModel.Configuration.BattleZoneDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is created as this persistence type, so it keeps the Raw JSON properties;
        // AssignValuesOf then fills it from this instance.
        BattleZoneDefinition o = new BattleZoneDefinition();
        o.AssignValuesOf(this, gameConfiguration);
        return o;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.BattleZoneDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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

    public BattleZoneDefinition Convert()
    {
        return this;
    }
}
