/*
 * Settings for the news plug-in: four switches choosing where published posts appear (website,
 * login panel, a chat notice on entering the world and a chat broadcast on publish), a cap on how
 * many posts players get, and the state store key that NewsPlugIn passes to NewsStore.Open.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.News;

public sealed class NewsConfiguration
{
    [Display(Name = "Show news on website home", Description = "Publishes active news posts at GET /api/website/news and the #news section of the homepage.")]
    public bool AllowWebsite { get; set; } = true;

    [Display(Name = "Show news panel on login screen", Description = "Shows latest/pinned news inside the web client login & character selection card.")]
    public bool ShowLoginPanel { get; set; } = true;

    [Display(Name = "Notify in chat on login", Description = "Sends a bilingual chat notice for the latest published news post when a player enters the world.")]
    public bool ChatNoticeOnEnterWorld { get; set; } = true;

    [Display(Name = "Broadcast in chat when published", Description = "Broadcasts a bilingual chat notice immediately to all online players when a post is published.")]
    public bool ChatNoticeOnPublish { get; set; } = true;

    /// <summary>
    /// The validation attribute bounds this to 1 to 100; ListPublished separately treats any
    /// negative max as 0, which returns no posts.
    /// </summary>
    [Range(1, 100)]
    [Display(Name = "Max visible posts", Description = "Maximum number of published posts returned to players.")]
    public int MaxVisiblePosts { get; set; } = 20;

    /// <summary>
    /// A blank value makes NewsStore.Open use a fresh temporary file, so posts written there are
    /// not found again by later opens.
    /// </summary>
    [Display(Name = "State key", Description = "Unified state store file/key for persisted news posts.")]
    public string FileName { get; set; } = "renvolor-state.json";
}
