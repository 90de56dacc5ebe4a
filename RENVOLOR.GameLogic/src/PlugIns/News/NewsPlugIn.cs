/*
 * Connects stored news posts to players in two ways. When a player enters the world, the
 * top-ranked published post is sent to that player as a notice. BroadcastPostAsync pushes a given
 * post to every player already in the world. Both paths turn the post into JSON with
 * NewsStateWriter.WriteNotice and pass it to the player's IRenvolorNewsViewPlugIn. The login path
 * opens NewsStore and reads the posts again on each entry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.News;

/// <summary>
/// GM-managed bilingual news posts for the website homepage, web login panel, and in-game chat notices.
/// Posts are kept in the unified state store (<c>renvolor-state.json</c> by default).
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR News Manager", Description = "Bilingual EN/VI news posts for homepage, login screen news panel, and in-game chat notices.")]
[Guid("8F4625A0-F5EC-4D17-93C8-8437C75B4B19")]
public sealed class NewsPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<NewsConfiguration>, ISupportDefaultCustomConfiguration
{
    public NewsConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Looks among the active IPlayerStateChangedPlugIn instances, so this returns null whenever
    /// the news plug-in is inactive.
    /// </summary>
    public static NewsPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<NewsPlugIn>().FirstOrDefault();

    public object CreateDefaultConfig() => new NewsConfiguration();

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the transition into EnteredWorld counts; an EnteredWorld to EnteredWorld
        // notification is ignored, so one entry gives one notice.
        if (currentState != PlayerState.EnteredWorld || previousState == PlayerState.EnteredWorld)
            return;
        // Configuration may not have been assigned yet; a default instance is created and stored,
        // so later calls reuse it.
        var cfg = this.Configuration ?? (this.Configuration = new NewsConfiguration());
        if (!cfg.ChatNoticeOnEnterWorld)
            return;
        // Takes one post: pinned posts rank first, then the latest publish time, so an older
        // pinned post wins over a newer unpinned one.
        var post = NewsStore.Open(cfg.FileName).ListPublished(DateTime.UtcNow, 1).FirstOrDefault();
        if (post is null)
            return;
        // On this path the notice JSON is always written with isVi false, whatever the player's
        // culture.
        var json = NewsStateWriter.WriteNotice(post, isVi: false);
        await player.InvokeViewPlugInAsync<IRenvolorNewsViewPlugIn>(v => v.ShowNewsNoticeAsync(json)).ConfigureAwait(false);
    }

    public static async ValueTask BroadcastPostAsync(IGameContext gameContext, NewsPost post)
    {
        ArgumentNullException.ThrowIfNull(gameContext);
        ArgumentNullException.ThrowIfNull(post);
        // The JSON is built once, before the player loop, and every recipient gets the same
        // string.
        var json = NewsStateWriter.WriteNotice(post, isVi: true);
        await gameContext.ForEachPlayerAsync(async player =>
        {
            // Players who are not currently in the world, such as those at character selection,
            // are skipped.
            if (player.PlayerState.CurrentState != PlayerState.EnteredWorld)
                return;
            await player.InvokeViewPlugInAsync<IRenvolorNewsViewPlugIn>(v => v.ShowNewsNoticeAsync(json)).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }
}
