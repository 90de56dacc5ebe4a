/*
 * Shape of one news post as kept in the news section of the state file: English and Vietnamese
 * titles and bodies, an image, pinning, a UTC publish time that can lie in the future, and
 * bookkeeping times.
 */
using System;
using System.Web;

namespace RENVOLOR.GameLogic.PlugIns.News;

public sealed class NewsPost
{
    /// <summary>
    /// A blank Id makes NewsStore.Upsert assign a new 12-character id.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    public string BodyEn { get; set; } = string.Empty;
    public string BodyVi { get; set; } = string.Empty;
    public string ImageUrl { get; set; } = string.Empty;
    public bool IsPinned { get; set; }
    public DateTime PublishAtUtc { get; set; } = DateTime.UtcNow;
    public bool NotifyInChat { get; set; } = true;
    public string Author { get; set; } = string.Empty;
    public DateTime CreatedAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime UpdatedAtUtc { get; set; } = DateTime.UtcNow;
}
