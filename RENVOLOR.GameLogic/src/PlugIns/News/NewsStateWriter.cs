using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.News;

/// <summary>Writes the news as JSON, for the website and the login panel, and as a notice for the game client.</summary>
public static class NewsStateWriter
{
    /// <summary>The published posts, at most <see cref="NewsConfiguration.MaxVisiblePosts"/>, with the configuration's switches.</summary>
    public static string WritePublic(NewsConfiguration configuration, NewsStore store, DateTime nowUtc)
        => JsonSerializer.Serialize(new
        {
            v = 1,
            enabled = true,
            allowWebsite = configuration.AllowWebsite,
            showLoginPanel = configuration.ShowLoginPanel,
            posts = store.ListPublished(nowUtc, configuration.MaxVisiblePosts).Select(post => new
            {
                id = post.Id,
                titleEn = post.TitleEn,
                titleVi = post.TitleVi,
                bodyEn = post.BodyEn,
                bodyVi = post.BodyVi,
                imageUrl = post.ImageUrl,
                pinned = post.IsPinned,
                author = post.Author,
                publishAtMs = ToMs(post.PublishAtUtc),
                publishAtSydney = NewsStore.FormatSydney(post.PublishAtUtc),
            }),
        });

    /// <summary>A notice of one post; the title in the chosen language comes first, the other follows.</summary>
    public static string WriteNotice(NewsPost post, bool isVi)
        => JsonSerializer.Serialize(new
        {
            v = 1,
            id = post.Id,
            title = isVi && !string.IsNullOrWhiteSpace(post.TitleVi) ? post.TitleVi : post.TitleEn,
            titleEn = post.TitleEn,
            titleVi = post.TitleVi,
            pinned = post.IsPinned,
            publishAtMs = ToMs(post.PublishAtUtc),
        });

    private static long ToMs(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
}
