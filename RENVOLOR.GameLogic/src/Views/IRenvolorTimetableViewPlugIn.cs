namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the timetable window of the client.
/// </summary>
public interface IRenvolorTimetableViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the timetable state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowTimetableAsync(string json, bool requested);
}
