namespace RENVOLOR.GameLogic.Views.Guild;

/// <summary>
/// The view which shows the response to a guild join request.
/// </summary>
public interface IGuildJoinResponsePlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the response.
    /// </summary>
    /// <param name="result">The result.</param>
    ValueTask ShowGuildJoinResponseAsync(GuildRequestAnswerResult result);
}
