/*
 * Shows the website mail settings from an injected store to administrators and saves edits back
 * with a separately typed password. I/O, access and cryptography failures during a read or save
 * become a resource message in _message rather than an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

[Authorize]
[Authorize(Policy = AccessPolicies.Administrator)]
[Route("/email-settings")]
public partial class EmailSettings
{
   /// <summary>
   /// Stays null if the first read fails, which makes SaveAsync do nothing.
   /// </summary>
   private WebsiteMailSettings? _settings;
   private string? _message;
   private bool _saving;
   private string _password = string.Empty;

   [Inject]
   private WebsiteMailSettingsStore Settings { get; set; } = null!;

   protected override void OnInitialized()

   {
      try
      {
         _settings = Settings.Read();
      }
      catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Security.Cryptography.CryptographicException)
      {
         _message = Resources.WebsiteMailUnavailable;
      }
   }

   private Task SaveAsync()
   {
      if (_saving || _settings is null)
         return Task.CompletedTask;

      _saving = true;
      try
      {
         Settings.Save(_settings, _password);
         // Reloads from the store so the form shows the saved state, then clears the typed
         // password.
         _settings = Settings.Read();
         _password = string.Empty;
         _message = Resources.WebsiteMailSaved;
      }
      catch (ArgumentException)
      {
         // An ArgumentException from Save is reported as invalid input.
         _message = Resources.WebsiteMailInvalid;
      }
      catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Security.Cryptography.CryptographicException)
      {
         _message = Resources.WebsiteMailUnavailable;
      }
      finally
      {
         _saving = false;
      }

      return Task.CompletedTask;
   }
}
