/*
 * One audit record as stored by AntiCheatAuditStore; its strings default to empty and ActionTaken
 * to the logged-only label, while an empty OccurredAtSydney is filled in on append.
 */
namespace RENVOLOR.GameLogic.PlugIns.AntiCheat
{
    public sealed class AntiCheatViolationEntry
    {
        public DateTime OccurredAtUtc { get; set; }
        public string OccurredAtSydney { get; set; } = string.Empty;
        public string Account { get; set; } = string.Empty;
        public string Character { get; set; } = string.Empty;
        public string IpAddress { get; set; } = string.Empty;
        public string ViolationType { get; set; } = string.Empty;
        public string Details { get; set; } = string.Empty;
        public string ActionTaken { get; set; } = AntiCheatEngine.LoggedOnlyAction;
    }
}
