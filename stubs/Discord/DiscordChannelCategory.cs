// STAND-IN, not a Discord integration: RENVOLOR.Discord holds the types the admin panel uses to set up the
// Discord bot and its channels. Discord itself is an outside service; nothing here talks to it, and a
// server is always reported as not linked.
namespace RENVOLOR.Discord;

/// <summary>The kinds of Discord channels the host posts into, in the order the setup page shows them.</summary>
public enum DiscordChannelCategory
{
    /// <summary>Mini game and invasion events of the players.</summary>
    PlayerEvents,

    /// <summary>Drops of excellent and ancient items, boss kills and level milestones.</summary>
    ItemDrop,

    /// <summary>The castle siege.</summary>
    CastleSiege,

    /// <summary>Global notices of the game masters.</summary>
    GlobalNotice,

    /// <summary>Alerts for the staff only.</summary>
    Staff,
}
