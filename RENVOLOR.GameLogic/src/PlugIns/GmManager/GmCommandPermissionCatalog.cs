/*
 * Static lookup from GM slash commands to the permission each one needs, with bilingual display
 * labels for those permissions. Resolve trims the command key and looks it up in one shared table
 * whose comparer makes "/GOTO" and "/goto" the same key. AllMappings hands out that same table, so
 * a listing of commands and the permission checks always agree. FormatLabel turns any permission
 * into an English or Vietnamese label.
 */
using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.GmManager;

/// <summary>
/// Maps GM slash commands to the <see cref="GmPermission"/> needed to run them. Commands not listed
/// here default to <see cref="GmPermission.EditCharacter"/>. Matching is case-insensitive.
/// </summary>
public static class GmCommandPermissionCatalog
{
    /// <summary>
    /// Returns the lookup table itself, not a copy, typed read-only so callers can list commands
    /// but cannot add or change mappings.
    /// </summary>
    public static IReadOnlyDictionary<string, GmPermission> AllMappings => Map;

    /// <summary>
    /// Only surrounding whitespace is trimmed, and keys keep their leading slash: " /GoTo " becomes
    /// "/GoTo", which matches "/goto" and gives MoveSummonGoto, while "goto" without the slash
    /// finds nothing and gets the fallback. commandKey must not be null because Trim is called on
    /// it.
    /// </summary>
    public static GmPermission Resolve(string commandKey) =>
        Map.TryGetValue(commandKey.Trim(), out var p) ? p : GmPermission.EditCharacter;

    /// <summary>
    /// isVi picks the Vietnamese text. Any value outside these seven arms falls through to the
    /// enum's ToString(), which is the same in both languages.
    /// </summary>
    public static string FormatLabel(GmPermission permission, bool isVi) =>
        permission switch
        {
            GmPermission.Announce => isVi ? "Thông báo máy chủ (Announce)" : "Announce",
            GmPermission.MoveSummonGoto => isVi ? "Di chuyển / Triệu hồi / Đến người chơi" : "Move / Summon / Go To Player",
            GmPermission.SpawnMonsterBoss => isVi ? "Thả quái / Boss" : "Spawn Monster / Boss",
            GmPermission.StartEvent => isVi ? "Bắt đầu sự kiện" : "Start Event",
            GmPermission.InspectInventory => isVi ? "Kiểm tra túi đồ / thông tin" : "Inspect Inventory & Info",
            GmPermission.MuteKick => isVi ? "Cấm chat / Kick / Khóa" : "Mute / Kick / Ban",
            GmPermission.EditCharacter => isVi ? "Chỉnh sửa nhân vật trực tiếp" : "Direct Character Edits",
            _ => permission.ToString(),
        };

    /// <summary>
    /// Keys are grouped by the permission they need. A command missing from this table still
    /// resolves to the fallback permission, so any new command that needs a different permission
    /// must be added here. Entries use indexer initializers, so a repeated key overwrites the
    /// earlier entry without raising an error.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, GmPermission> Map =
        new Dictionary<string, GmPermission>(StringComparer.OrdinalIgnoreCase)
        {
            ["/goldnotice"] = GmPermission.Announce,
            ["/slidenotice"] = GmPermission.Announce,
            ["/gmannounce"] = GmPermission.Announce,

            ["/teleport"] = GmPermission.MoveSummonGoto,
            ["/trace"] = GmPermission.MoveSummonGoto,
            ["/goto"] = GmPermission.MoveSummonGoto,
            ["/track"] = GmPermission.MoveSummonGoto,
            ["/summon"] = GmPermission.MoveSummonGoto,
            ["/move"] = GmPermission.MoveSummonGoto,
            ["/guildmove"] = GmPermission.MoveSummonGoto,
            ["/gmmove"] = GmPermission.MoveSummonGoto,
            ["/hide"] = GmPermission.MoveSummonGoto,
            ["/unhide"] = GmPermission.MoveSummonGoto,

            ["/createmonster"] = GmPermission.SpawnMonsterBoss,
            ["/spawn"] = GmPermission.SpawnMonsterBoss,
            ["/boss"] = GmPermission.SpawnMonsterBoss,
            ["/npc"] = GmPermission.SpawnMonsterBoss,
            ["/removenpc"] = GmPermission.SpawnMonsterBoss,
            ["/killallmonsters"] = GmPermission.SpawnMonsterBoss,
            ["/walkmonster"] = GmPermission.SpawnMonsterBoss,
            ["/movemonster"] = GmPermission.SpawnMonsterBoss,
            ["/fireworks"] = GmPermission.SpawnMonsterBoss,
            ["/xmasfireworks"] = GmPermission.SpawnMonsterBoss,
            ["/shownpcids"] = GmPermission.SpawnMonsterBoss,

            ["/startbc"] = GmPermission.StartEvent,
            ["/startcc"] = GmPermission.StartEvent,
            ["/startds"] = GmPermission.StartEvent,
            ["/startit"] = GmPermission.StartEvent,
            ["/startkanturu"] = GmPermission.StartEvent,
            ["/skipminigamewait"] = GmPermission.StartEvent,
            ["/crywolf"] = GmPermission.StartEvent,
            ["/startevent"] = GmPermission.StartEvent,

            ["/inspectinv"] = GmPermission.InspectInventory,
            ["/charinfo"] = GmPermission.InspectInventory,
            ["/getlevel"] = GmPermission.InspectInventory,
            ["/getleveluppoints"] = GmPermission.InspectInventory,
            ["/getmasterlevel"] = GmPermission.InspectInventory,
            ["/getmasterleveluppoints"] = GmPermission.InspectInventory,
            ["/getmoney"] = GmPermission.InspectInventory,
            ["/getresets"] = GmPermission.InspectInventory,
            ["/getstat"] = GmPermission.InspectInventory,
            ["/online"] = GmPermission.InspectInventory,

            ["/chatban"] = GmPermission.MuteKick,
            ["/chatunban"] = GmPermission.MuteKick,
            ["/mute"] = GmPermission.MuteKick,
            ["/disconnect"] = GmPermission.MuteKick,
            ["/kick"] = GmPermission.MuteKick,
            ["/guilddisconnect"] = GmPermission.MuteKick,
            ["/banacc"] = GmPermission.MuteKick,
            ["/banchar"] = GmPermission.MuteKick,
            ["/unbanacc"] = GmPermission.MuteKick,
            ["/unbanchar"] = GmPermission.MuteKick,

            ["/setlevel"] = GmPermission.EditCharacter,
            ["/setleveluppoints"] = GmPermission.EditCharacter,
            ["/setmasterlevel"] = GmPermission.EditCharacter,
            ["/setmasterleveluppoints"] = GmPermission.EditCharacter,
            ["/setmoney"] = GmPermission.EditCharacter,
            ["/setresets"] = GmPermission.EditCharacter,
            ["/setstat"] = GmPermission.EditCharacter,
            ["/item"] = GmPermission.EditCharacter,
            ["/clearinventory"] = GmPermission.EditCharacter,
            ["/openwarehouse"] = GmPermission.EditCharacter,
            ["/pk"] = GmPermission.EditCharacter,
            ["/pkclear"] = GmPermission.EditCharacter,
            ["/skin"] = GmPermission.EditCharacter,
        };
}
