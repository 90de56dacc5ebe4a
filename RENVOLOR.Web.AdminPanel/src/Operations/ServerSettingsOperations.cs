using System.Linq;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// One game server as shown on the Servers → Settings page: the configurable columns plus the
/// live online-player count.
/// </summary>
public sealed class ServerSettingsModel
{
    /// <summary>Gets the zero-based game-server identifier.</summary>
    public byte ServerId { get; set; }

    /// <summary>Gets the display name.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets a value indicating whether only VIP accounts may join.</summary>
    public bool VipOnly { get; set; }

    /// <summary>Gets the experience multiplier.</summary>
    public float ExperienceRate { get; set; } = 1f;

    /// <summary>Gets the item-drop multiplier, persisted in the per-server rate store.</summary>
    public float DropRate { get; set; } = 1f;

    /// <summary>Gets the gold multiplier, persisted in the per-server rate store.</summary>
    public float ZenRate { get; set; } = 1f;

    /// <summary>Gets a value indicating whether PvP combat is enabled.</summary>
    public bool PvpEnabled { get; set; } = true;

    /// <summary>Gets the configured maximum player count.</summary>
    public short MaximumPlayers { get; set; } = 100;

    /// <summary>Gets the online player count at the moment of the read (read-only).</summary>
    public int OnlinePlayers { get; set; }
}

/// <summary>
/// Version-neutral reads and writes for the <c>Servers → Settings</c> page.
/// </summary>
public sealed class ServerSettingsOperations
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IServerProvider servers;
    private readonly AdminOperationExecutor executor;
    private readonly AdminWriteSettings? writeSettings;

    /// <summary>Initializes a new instance of the <see cref="ServerSettingsOperations"/> class.</summary>
    /// <param name="persistence">The provider creating per-operation persistence contexts.</param>
    /// <param name="servers">The live game-server provider, used for the online counts.</param>
    /// <param name="executor">The shared authorization, context and audit layer.</param>
    /// <param name="writeSettings">The feature authorization ceiling, or <see langword="null"/>.</param>
    public ServerSettingsOperations(
        IPersistenceContextProvider persistence,
        IServerProvider servers,
        AdminOperationExecutor executor,
        AdminWriteSettings? writeSettings = null)
    {
        this.persistence = persistence;
        this.servers = servers;
        this.executor = executor;
        this.writeSettings = writeSettings;
    }

    /// <summary>Loads every configured game server for the settings page.</summary>
    /// <param name="cancellationToken">The request cancellation token.</param>
    [NotExposedToAgents("Admin panel Servers page UI only.")]
    public async ValueTask<IReadOnlyList<ServerSettingsModel>> LoadAsync(CancellationToken cancellationToken)
    {
        // The role is checked before a persistence context is opened, so an unauthorized caller
        // never touches the database.
        await this.executor.RequireAsync(AdminRoles.Administrator, cancellationToken)
            .ConfigureAwait(false);
        IContext context = this.persistence.CreateNewContext();
        try
        {
            IEnumerable<GameServerDefinition> definitions =
                await context.GetAsync<GameServerDefinition>(cancellationToken).ConfigureAwait(false);
            GameServerRateStore rateStore = GameServerRateStore.OpenDefault();
            // ToDictionary throws on duplicate keys, so two running servers whose ids map to the
            // same byte fail the whole load.
            Dictionary<byte, IGameServer> runningById = this.servers.Servers
                .OfType<IGameServer>()
                .ToDictionary(s => (byte)s.Id, s => s);
            // ToList runs the projection inside the try, before the context is disposed in
            // finally; a deferred query would run after disposal.
            return definitions
                .OrderBy(d => d.ServerID)
                .Select(d =>
                {
                    (float drop, float zen) = rateStore.GetRates(d.ServerID);
                    // A configured server that is not running shows zero online players.
                    runningById.TryGetValue(d.ServerID, out IGameServer? running);
                    return new ServerSettingsModel
                    {
                        ServerId = d.ServerID,
                        Description = d.Description,
                        VipOnly = GameServerRateStore.IsVipOnly(d),
                        ExperienceRate = d.ExperienceRate > 0f ? d.ExperienceRate : 1f,
                        DropRate = drop,
                        ZenRate = zen,
                        PvpEnabled = d.PvpEnabled,
                        MaximumPlayers = d.ServerConfiguration?.MaximumPlayers ?? 100,
                        OnlinePlayers = running?.CurrentConnections ?? 0,
                    };
                })
                .ToList();
        }
        finally
        {
            (context as IDisposable)?.Dispose();
        }
    }

    /// <summary>
    /// Persists one game server's settings and stores its drop and gold rates.
    /// </summary>
    /// <param name="model">The submitted settings.</param>
    /// <param name="cancellationToken">The request cancellation token.</param>
    [NotExposedToAgents("Admin panel Servers page UI only.")]
    public async ValueTask<ServerSettingsModel> SaveAsync(ServerSettingsModel model, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(model);
        // The feature ceiling applies only when write settings were supplied; otherwise only the
        // executor's Administrator check applies.
        if (this.writeSettings is not null)
        {
            await AdminChangeExecution.RequireAsync(
                    this.executor, this.writeSettings, AdminRoles.Administrator, cancellationToken)
                .ConfigureAwait(false);
        }

        // The audit payload records the submitted values as sent, before the blank-name default
        // and the clamping below.
        return await this.executor.ExecuteAsync(
            AdminRoles.Administrator,
            "servers.saveSettings",
            new
            {
                model.ServerId,
                model.Description,
                model.VipOnly,
                model.ExperienceRate,
                model.DropRate,
                model.ZenRate,
                model.PvpEnabled,
                model.MaximumPlayers,
            },
            async _ =>
            {
                // A blank name becomes a one-based label: ServerId 0 gives "Server 1".
                string desc = string.IsNullOrWhiteSpace(model.Description)
                    ? $"Server {model.ServerId + 1}"
                    : model.Description.Trim();
                // Non-finite rates fall back to 1 and finite ones get a floor of 0.1: NaN gives 1,
                // 0 or -3 gives 0.1, and 2.5 stays 2.5.
                float exp = float.IsFinite(model.ExperienceRate)
                    ? Math.Max(0.1f, model.ExperienceRate)
                    : 1f;
                float drop = float.IsFinite(model.DropRate)
                    ? Math.Max(0.1f, model.DropRate)
                    : 1f;
                float zen = float.IsFinite(model.ZenRate) ? Math.Max(0.1f, model.ZenRate) : 1f;
                // Clamps to 1 through 5000, which fits in a short: 0 gives 1, and 32000 gives
                // 5000.
                short maxPlayers = (short)Math.Clamp((int)model.MaximumPlayers, 1, 5000);

                IContext context = this.persistence.CreateNewContext();
                try
                {
                    IEnumerable<GameServerDefinition> definitions =
                        await context.GetAsync<GameServerDefinition>(cancellationToken).ConfigureAwait(false);
                    // An unknown id throws before anything is changed, so neither the definition
                    // nor the rate store is written.
                    GameServerDefinition def =
                        definitions.FirstOrDefault(d => d.ServerID == model.ServerId)
                        ?? throw new InvalidOperationException(
                            $"Game server #{model.ServerId} was not found.");

                    def.Description = desc;
                    def.ExperienceRate = exp;
                    def.PvpEnabled = model.PvpEnabled;
                    // Without a server configuration the cap is not persisted, and the returned
                    // model echoes the clamped value instead.
                    if (def.ServerConfiguration is not null)
                    {
                        def.ServerConfiguration.MaximumPlayers = maxPlayers;
                    }

                    await ApplyVipRequirementAsync(context, def, model.VipOnly, cancellationToken)
                        .ConfigureAwait(false);
                    // The rate store is a separate store written only after this commit succeeds.
                    // If SetRates fails, the saved definition stays in place.
                    await context.SaveChangesAsync().ConfigureAwait(false);

                    ServerRatesEntry rates = GameServerRateStore.OpenDefault()
                        .SetRates(model.ServerId, drop, zen);

                    // The result shows the stored values, but the online count is echoed from the
                    // request and not re-read.
                    return new ServerSettingsModel
                    {
                        ServerId = def.ServerID,
                        Description = def.Description,
                        VipOnly = GameServerRateStore.IsVipOnly(def),
                        ExperienceRate = def.ExperienceRate,
                        DropRate = rates.DropRate,
                        ZenRate = rates.ZenRate,
                        PvpEnabled = def.PvpEnabled,
                        MaximumPlayers = def.ServerConfiguration?.MaximumPlayers ?? maxPlayers,
                        OnlinePlayers = model.OnlinePlayers,
                    };
                }
                finally
                {
                    (context as IDisposable)?.Dispose();
                }
            },
            cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Adds or removes the per-server VIP join requirement. The <c>IsVip</c> attribute definition
    /// and its requirement row are created on demand.
    /// </summary>
    private static async Task ApplyVipRequirementAsync(
        IContext context,
        GameServerDefinition definition,
        bool vipOnly,
        CancellationToken cancellationToken)
    {
        // The matches are copied first so the removal loop does not modify the collection it
        // enumerates.
        List<AttributeRequirement> existing = definition.JoinRequirements
            .Where(GameServerRateStore.IsVipRequirement)
            .ToList();
        if (!vipOnly)
        {
            foreach (AttributeRequirement vipRequirement in existing)
            {
                definition.JoinRequirements.Remove(vipRequirement);
            }

            return;
        }

        // An existing VIP requirement is kept as it is, and no second one is added.
        if (existing.Count > 0)
        {
            return; // already gated
        }

        IEnumerable<AttributeDefinition> known =
            await context.GetAsync<AttributeDefinition>(cancellationToken).ConfigureAwait(false);
        // The IsVip definition is looked up in the context first, then in the game configuration's
        // attributes, and is created only if both miss.
        AttributeDefinition? vipAttr = known.FirstOrDefault(a => a.Id == Stats.IsVip.Id);
        // When the server has no configuration of its own, the first one in the context is used,
        // which may be none.
        GameConfiguration? configuration = definition.GameConfiguration
            ?? (await context.GetAsync<GameConfiguration>(cancellationToken).ConfigureAwait(false)).FirstOrDefault();
        vipAttr ??= configuration?.Attributes.FirstOrDefault(a => a.Id == Stats.IsVip.Id);
        if (vipAttr is null)
        {
            vipAttr = context.CreateNew<AttributeDefinition>(
                Stats.IsVip.Id, Stats.IsVip.Designation, Stats.IsVip.Description);
            // With no configuration found, the new definition is not added to any attribute list.
            configuration?.Attributes.Add(vipAttr);
        }

        AttributeRequirement requirement = context.CreateNew<AttributeRequirement>();
        requirement.Attribute = vipAttr;
        // A joining account needs an IsVip value of at least 1.
        requirement.MinimumValue = 1;
        definition.JoinRequirements.Add(requirement);
    }
}
