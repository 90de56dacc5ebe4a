/*
 * Declares the page component and its injected services: persistence access for reading stored
 * plug-in settings, plug-in write operations, event reward operations, toast notifications and
 * logging. The page logic in the other part of this partial class uses these services, and both
 * Authorize attributes apply, so access needs the administrator policy.
 */
namespace RENVOLOR.Web.AdminPanel.Pages;

using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// Chaos Machine, Vault &amp; Event Reward editors.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
public partial class VaultChaosRewards : ComponentBase, IDisposable
{
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <summary>
    /// Used for the two-step preview-then-confirm writes of plug-in configuration and activation
    /// state.
    /// </summary>
    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private EventRewardsOperations RewardsOperations { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private ILogger<VaultChaosRewards> Logger { get; set; } = null!;
}
