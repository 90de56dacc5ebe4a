/*
 * Code-behind for the page that edits logging settings, which are edited either as raw JSON text
 * or as a default level plus per-source overrides. On initialization, LoadAsync runs only under
 * embedded hosting and fills _settings and _sectionJson, or records _loadError. SaveAsync uses
 * _showJson to pick which form to write, runs that write through the audited executor, shows a
 * toast and reloads on success. _isSaving is true only while SaveAsync runs.
 */
using System.Text.Json;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using P = RENVOLOR.Web.AdminPanel.Properties.Resources;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
///   The page that edits the logging configuration, either as minimum log levels (a default
///   level plus per-source overrides) or as the raw JSON configuration section.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/logging-configuration")]
public partial class LoggingConfiguration
  : ComponentBase {

  /// <summary>
  /// Null before a successful load or after a failed one, and SaveAsync returns without doing
  /// anything in that state.
  /// </summary>
  private LoggingSettings? _settings;
  private string? _loadError;
  /// <summary>
  /// Holds the editable JSON text, which is copied from the loaded settings and is the only input
  /// to the JSON save.
  /// </summary>
  private string _sectionJson = string.Empty;
  /// <summary>
  /// Selects the save path and decides which catch handles a JsonException during save.
  /// </summary>
  private bool _showJson;
  private bool _isSaving;

  [Inject]
  private AdminOperationExecutor Executor { get; set; } = default!;

  [Inject]
  private LoggingConfigurationService LoggingConfigurationService { get; set; } = default!;

  [Inject]
  private IToastService ToastService { get; set; } = default!;

  [Inject]
  private ILogger<LoggingConfiguration> Logger { get; set; } = default!;

  /// <inheritdoc />
  protected override async Task OnInitializedAsync() {
    await base.OnInitializedAsync().ConfigureAwait(true);

    // Without embedded hosting no load happens, so _settings stays null and saving is impossible.
    if (AdminPanelEnvironment.IsHostingEmbedded) {
      await LoadAsync().ConfigureAwait(true);
    }
  }

  /// <summary>
  ///   Loads the logging settings into the working copy the editor controls bind to. When the
  ///   configuration can't be read or parsed, the error message is kept for display instead.
  /// </summary>
  private async Task LoadAsync() {
    try {
      _settings = await LoggingConfigurationService.LoadAsync().ConfigureAwait(true);
      _sectionJson = _settings.SectionJson;
      _loadError = null;
      return;
    } catch (Exception exception) when (exception is IOException
                                            or JsonException
                                            or UnauthorizedAccessException) {
      // Only I/O, JSON and access errors are caught here, and any other exception leaves the
      // method.
      Logger.LogError(exception, "Couldn't load the logging configuration from {filePath}.",
                      LoggingConfigurationService.FilePath);

      // Clearing the settings disables saving until a later load succeeds.
      _settings = null;
      _loadError = exception.Message;
    }
  }

  /// <summary>
  ///   Saves either the raw JSON section or the minimum levels through the matching audited
  ///   operation, then reloads the settings.
  /// </summary>
  private async Task SaveAsync() {
    // A local copy keeps validation and the write lambda on the same settings instance.
    var settings = _settings;

    if (settings is null) {
      return;
    }

    // The finally block resets this flag, including after the validation failure's early return.
    _isSaving = true;

    try {
      if (_showJson) {
        await Executor.ExecuteAsync(AdminRoles.Administrator,
                                    "logs_set_configuration",
                                    new { SectionReplaced = true },
                                    async _ => {
                                      // The lambda reads _sectionJson when the executor runs it,
                                      // not when the lambda is built.
                                      await LoggingConfigurationService
                                          .SaveSectionAsync(_sectionJson)
                                          .ConfigureAwait(false);

                                      return true;
                                    },
                                    CancellationToken.None);
      } else {

        // Rejects blank sources and sources that repeat after trimming, so " App" and "App"
        // collide. The default string comparison is case-sensitive, so "App" and "app" are both
        // accepted.
        if (settings.Overrides.Any(o => string.IsNullOrWhiteSpace(o.Source))
            || settings.Overrides.GroupBy(o => o.Source.Trim()).Any(g => g.Count() > 1)) {

          ToastService.ShowError(P.LogLevelOverridesInvalid);
          return;
        }

        await Executor.ExecuteAsync(AdminRoles.Administrator,
                                    "logs_set_level",
                                    new {
                                          Default   = settings.DefaultLevel,
                                          Overrides = settings.Overrides
                                        },
                                    async _ => {
                                      await LoggingConfigurationService
                                          .SaveMinimumLevelsAsync(settings.DefaultLevel,
                                                                  settings.Overrides)
                                          .ConfigureAwait(false);

                                      return true;
                                    },
                                    CancellationToken.None);
      }

      ToastService.ShowSuccess(P.LoggingConfigurationSaved);

      // Reloading runs only after a successful save, so the editor then shows the saved values.
      await LoadAsync().ConfigureAwait(true);
    } catch (JsonException exception) when (_showJson) {
      ToastService.ShowError(string.Format(P.LoggingConfigurationInvalidJson, exception.Message));
    } catch (Exception exception) when (exception is IOException
                                            or JsonException
                                            or UnauthorizedAccessException) {
      Logger.LogError(exception, "Couldn't save the logging configuration to {filePath}.",
                      LoggingConfigurationService.FilePath);

      ToastService.ShowError(string.Format(P.LoggingConfigurationSaveError, exception.Message));
    } catch (Exception exception) {
      Logger.LogError(exception,
                      "The audited logging configuration operation failed.");

      // Any other failure uses the "AuditUnavailable" resource text when it exists, else the
      // generic message.
      ToastService.ShowError(P.ResourceManager.GetString("AuditUnavailable", P.Culture)
                          ?? P.UnexpectedErrorOccurred);
    } finally {
      _isSaving = false;
    }
  }
}
