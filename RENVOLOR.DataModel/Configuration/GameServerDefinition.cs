namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameServerDefinition.
/// </summary>
public partial class GameServerDefinition
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the ExperienceRate.</summary>
    public virtual float ExperienceRate { get; set; }

    /// <summary>Gets or sets the GameConfiguration.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameConfiguration? GameConfiguration { get; set; }

    /// <summary>Gets or sets the PvpEnabled.</summary>
    public virtual bool PvpEnabled { get; set; }

    /// <summary>Gets or sets the ServerConfiguration.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameServerConfiguration? ServerConfiguration { get; set; }

    /// <summary>Gets or sets the ServerID.</summary>
    public virtual byte ServerID { get; set; }

    /// <summary>Gets or sets the Endpoints.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.GameServerEndpoint> Endpoints { get; protected set; } = null!;

    /// <summary>Gets or sets the JoinRequirements.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> JoinRequirements { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameServerDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameServerDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameServerDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.ExperienceRate = other.ExperienceRate;
        this.GameConfiguration = other.GameConfiguration;
        this.PvpEnabled = other.PvpEnabled;
        this.ServerConfiguration = other.ServerConfiguration;
        this.ServerID = other.ServerID;
        if (this.Endpoints is not null && other.Endpoints is not null)
        {
            this.Endpoints.Clear();
            foreach (var item in other.Endpoints)
            {
                this.Endpoints.Add(item);
            }
        }

        if (this.JoinRequirements is not null && other.JoinRequirements is not null)
        {
            this.JoinRequirements.Clear();
            foreach (var item in other.JoinRequirements)
            {
                this.JoinRequirements.Add(item);
            }
        }
    }
}
