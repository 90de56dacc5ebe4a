namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.BattleZoneDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(BattleZoneDefinition), Schema = "config")]
internal partial class BattleZoneDefinition : RENVOLOR.DataModel.Configuration.BattleZoneDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Ground"/>.</summary>
    public Guid? GroundId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Ground"/>.</summary>
    [ForeignKey(nameof(GroundId))]
    public Rectangle? RawGround
    {
        get => base.Ground as Rectangle;
        set => base.Ground = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Rectangle? Ground
    {
        get => base.Ground;
        set
        {
            base.Ground = value;
            this.GroundId = this.RawGround?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="LeftGoal"/>.</summary>
    public Guid? LeftGoalId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="LeftGoal"/>.</summary>
    [ForeignKey(nameof(LeftGoalId))]
    public Rectangle? RawLeftGoal
    {
        get => base.LeftGoal as Rectangle;
        set => base.LeftGoal = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Rectangle? LeftGoal
    {
        get => base.LeftGoal;
        set
        {
            base.LeftGoal = value;
            this.LeftGoalId = this.RawLeftGoal?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="RightGoal"/>.</summary>
    public Guid? RightGoalId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="RightGoal"/>.</summary>
    [ForeignKey(nameof(RightGoalId))]
    public Rectangle? RawRightGoal
    {
        get => base.RightGoal as Rectangle;
        set => base.RightGoal = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Rectangle? RightGoal
    {
        get => base.RightGoal;
        set
        {
            base.RightGoal = value;
            this.RightGoalId = this.RawRightGoal?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
