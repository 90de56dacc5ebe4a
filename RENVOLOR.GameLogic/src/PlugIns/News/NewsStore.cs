using System.Globalization;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.News;

/// <summary>
/// The news posts, kept in a section of the shared state file. Times are stored in UTC; the admin
/// panel enters and shows them as Sydney wall-clock time.
/// </summary>
public sealed class NewsStore
{
    private const string SectionKey = "news";

    /// <summary>The wall-clock format of the admin panel's datetime-local input.</summary>
    private const string LocalInputFormat = "yyyy-MM-ddTHH:mm";

    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };

    private readonly RenvolorStateStore _store;

    private NewsStore(RenvolorStateStore store) => _store = store;

    /// <summary>Opens the file the configuration names (no file: a fresh temporary file).</summary>
    public static NewsStore Open(string? filePath)
    {
        var store = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-news-{Guid.NewGuid():N}.json"));
        return new NewsStore(store);
    }

    /// <summary>The Sydney time zone of the news times.</summary>
    public static TimeZoneInfo ResolveSydneyZone() => RenvolorStateStore.ResolveTimeZone("Australia/Sydney");

    /// <summary>Reads a Sydney wall-clock time (<c>yyyy-MM-ddTHH:mm</c>) as UTC; blank means now.</summary>
    public static DateTime ParseSydneyToUtc(string? sydneyLocal)
    {
        if (string.IsNullOrWhiteSpace(sydneyLocal))
        {
            return DateTime.UtcNow;
        }

        var local = DateTime.ParseExact(sydneyLocal.Trim(), [LocalInputFormat, LocalInputFormat + ":ss"], CultureInfo.InvariantCulture, DateTimeStyles.None);
        return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), ResolveSydneyZone());
    }

    /// <summary>Shows a UTC time as Sydney wall-clock text.</summary>
    public static string FormatSydney(DateTime utc)
        => RenvolorStateStore.ToTimeZone(utc, ResolveSydneyZone()).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

    /// <summary>All posts, newest publish time first.</summary>
    public List<NewsPost> ListAll() => this.Read(posts => posts.OrderByDescending(p => p.PublishAtUtc).ToList());

    /// <summary>The posts published by <paramref name="nowUtc"/>: pinned ones first, then the newest, at most <paramref name="max"/>.</summary>
    public List<NewsPost> ListPublished(DateTime nowUtc, int max)
        => this.Read(posts => posts.Where(p => p.PublishAtUtc <= nowUtc)
            .OrderByDescending(p => p.IsPinned)
            .ThenByDescending(p => p.PublishAtUtc)
            .Take(Math.Max(0, max))
            .ToList());

    /// <summary>The post of the id, if any.</summary>
    public NewsPost? Get(string id) => this.Read(posts => posts.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.Ordinal)));

    /// <summary>
    /// Adds a post (a blank id gets a new one) or replaces the post of its id, keeping its creation
    /// time. Returns the stored post.
    /// </summary>
    public NewsPost Upsert(NewsPost post)
    {
        ArgumentNullException.ThrowIfNull(post);
        return this.Mutate(posts =>
        {
            var now = DateTime.UtcNow;
            var index = string.IsNullOrWhiteSpace(post.Id) ? -1 : posts.FindIndex(p => string.Equals(p.Id, post.Id, StringComparison.Ordinal));
            if (string.IsNullOrWhiteSpace(post.Id))
            {
                post.Id = Guid.NewGuid().ToString("N")[..12];
            }

            post.CreatedAtUtc = index >= 0 ? posts[index].CreatedAtUtc : now;
            post.UpdatedAtUtc = now;
            if (index >= 0)
            {
                posts[index] = post;
            }
            else
            {
                posts.Add(post);
            }

            return (true, post);
        });
    }

    /// <summary>Deletes the post of the id; false when there is none.</summary>
    public bool Delete(string id)
        => this.Mutate(posts =>
        {
            var removed = posts.RemoveAll(p => string.Equals(p.Id, id, StringComparison.Ordinal)) > 0;
            return (removed, removed);
        });

    private TResult Read<TResult>(Func<List<NewsPost>, TResult> reader)
    {
        lock (_store.SyncRoot)
        {
            return reader(_store.ReadSection<List<NewsPost>>(SectionKey, JsonOptions) ?? []);
        }
    }

    private TResult Mutate<TResult>(Func<List<NewsPost>, (bool Changed, TResult Result)> mutator)
    {
        lock (_store.SyncRoot)
        {
            var posts = _store.ReadSection<List<NewsPost>>(SectionKey, JsonOptions) ?? [];
            var (changed, result) = mutator(posts);
            if (changed)
            {
                _store.WriteSection(SectionKey, posts, JsonOptions);
            }

            return result;
        }
    }
}
