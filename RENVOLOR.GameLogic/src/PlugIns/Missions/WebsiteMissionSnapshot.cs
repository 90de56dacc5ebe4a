/*
 * Renders one character's mission board as JSON without changing the live mission data. Under the
 * store lock it deep-copies the account state and the character state into a new MissionStore and
 * counts invited accounts. The board is then written by MissionBoardWriter over a fresh engine on
 * that copy. Finally the invite block is filled from the live values and item names are attached
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.DataModel.Configuration.Items;

/// <summary>Read-only board snapshot for a character; works on copies and never writes to the live store.</summary>
public static class WebsiteMissionSnapshot
{
    public static JsonObject Read(MissionEngine engine, string characterId, string loginName,
        GameConfiguration configuration, DateTime nowUtc, MissionBoardEvent? boardEvent = null)
    {
        MissionStore clone = new();
        string? code;
        int invited, qualified;
        // Copies and counts are taken under one hold of the lock, so they describe the same moment
        // for any writer that takes the same lock.
        lock (engine.Store.Lock)
        {
            MissionStoreData data = engine.Store.Data;
            data.Accounts.TryGetValue(loginName, out MissionAccountState? account);
            data.Characters.TryGetValue(characterId, out MissionCharacterState? state);
            code = account?.InviteCode;
            // Missing entries are copied as fresh defaults, so the writer always finds both keys
            // in the clone.
            clone.Data.Accounts[loginName] = Clone(account ?? new());
            clone.Data.Characters[characterId] = Clone(state ?? new());
            List<MissionAccountState> children = data.Accounts.Values.Where(a =>
                string.Equals(a.InvitedBy, loginName, StringComparison.OrdinalIgnoreCase)).ToList();
            invited = children.Count;
            qualified = children.Count(a => a.InviteRewarded);
        }
        JsonObject board = JsonNode.Parse(MissionBoardWriter.WriteBoard(
            new MissionEngine(engine.Configuration, clone),
            characterId, loginName, nowUtc, boardEvent))!.AsObject();
        // The invite code comes from the live store as it is; none is assigned here.
        if (board["invite"] is JsonObject invite)
        {
            invite["code"] = code;
            invite["invitedCount"] = invited;
            invite["qualifiedCount"] = qualified;
        }

        AddItemNames(board, configuration);
        return board;
    }

    /// <summary>
    /// Makes a deep copy by a JSON round trip; only what System.Text.Json serializes survives it.
    /// </summary>
    private static T Clone<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value))!;

    private static void AddItemNames(JsonNode? node, GameConfiguration configuration)
    {
        if (node is JsonObject item)
        {
            // Any object with group and number values gets nameEn and nameVi, which stay null when
            // no definition matches. For example, group 7 and number 3 look up the first item with
            // Group 7 and Number 3.
            if (item["group"] is JsonValue group && item["number"] is JsonValue number)
            {
                ItemDefinition? definition = configuration.Items.FirstOrDefault(d =>
                    d.Group == group.GetValue<short>() && d.Number == number.GetValue<short>());
                item["nameEn"] = definition?.Name.ValueInNeutralLanguage; item["nameVi"] = definition?.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true);
            }
            // Values are copied to a list before recursing, and arrays are walked too, so items
            // nested at any depth get names.
            foreach (JsonNode? child in item.Select(p => p.Value).ToList()) AddItemNames(child, configuration);
        }
        else if (node is JsonArray items) foreach (JsonNode? child in items) AddItemNames(child, configuration);
    }
}
