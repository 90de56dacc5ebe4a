using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.API;

// The website's informational copy pages (Roadmap, About, Terms, Privacy).
// The text comes from the website plug-in's settings in English and
// Vietnamese, trimmed and capped in length, with a fifteen-second cache like
// the other public website endpoints.

/// <summary>Publishes the website's editable roadmap, and about, terms and privacy copy.</summary>
[ApiController]
[AllowAnonymous]
[Route("api/website/content")]
public sealed class WebsiteContentController(
  IPersistenceContextProvider persistence,
  IMemoryCache cache) : ControllerBase
{
  [HttpGet]
  public async ValueTask<IActionResult> GetAsync()
  {
    this.Response.Headers.CacheControl = "no-store";

    // One entry serves every caller, so edits to the settings show within fifteen seconds.
    object page = await cache.GetOrCreateAsync(nameof(WebsiteContentController), async entry =>
    {
      entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
      // Missing settings fall back to a default configuration instead of failing the request.
      WebsiteConfiguration settings = await PlugInSettings.ReadActiveAsync(
        persistence, typeof(WebsitePlugIn), () => new WebsiteConfiguration(), this.HttpContext.RequestAborted)
        .ConfigureAwait(false) ?? new WebsiteConfiguration();
      return Build(settings);
    }).ConfigureAwait(false);
    return this.Ok(page);
  }

  internal static object Build(WebsiteConfiguration settings) =>
    new
    {
      roadmap = new { en = Text(settings.ContentRoadmapEn), vi = Text(settings.ContentRoadmapVi) },
      about = new { en = Text(settings.ContentAboutEn), vi = Text(settings.ContentAboutVi) },
      terms = new { en = Text(settings.ContentTermsEn), vi = Text(settings.ContentTermsVi) },
      privacy = new { en = Text(settings.ContentPrivacyEn), vi = Text(settings.ContentPrivacyVi) },
    };

  private static string Text(string text)
  {
    // Text is trimmed before the cap, so surrounding whitespace doesn't count toward the 6,000
    // characters, and null becomes empty. A 6,500-character page keeps its first 6,000.
    string value = text?.Trim() ?? string.Empty;
    return value[..Math.Min(value.Length, 6000)];
  }
}
