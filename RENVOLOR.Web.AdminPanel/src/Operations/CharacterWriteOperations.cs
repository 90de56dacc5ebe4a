/*
 * Previews or applies offline edits to a character: stat, money, map and position values from a
 * JSON patch, or one new item placed in the base inventory bag or the account vault. Each request
 * checks the caller's role, loads configuration and reserves the account at the login server. It
 * then reloads the character, validates the request and builds before/after snapshots. Those
 * snapshots and a closure holding every mutation go to AdminChangeExecution.RunAsync. Once the
 * reservation step is entered, the reservation release is attempted whatever the outcome.
 */
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using Nito.AsyncEx;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Offline writes for character stats, money, position and item insertion.
/// All enter the same gate/config/offline/confirm pipeline.
/// </summary>
public sealed class CharacterWriteOperations(
    IPersistenceContextProvider persistence,
    IDataSource<DataModel.Configuration.GameConfiguration> configurations,
    ILoginServer login,
    AdminOperationExecutor executor,
    AdminChangeConfirmation confirmations,
    AdminWriteSettings settings)
{
  /// <summary>
  /// Maps patch field names to attribute definitions for ValidateStats and the apply closure.
  /// Ordinal comparison makes keys case-sensitive, so "Level" is rejected as an unknown field.
  /// </summary>
  static readonly IReadOnlyDictionary<string, AttributeDefinition> EditableStats =
    new Dictionary<string, AttributeDefinition>(StringComparer.Ordinal)
    {
      ["level"] = Stats.Level,
      ["masterLevel"] = Stats.MasterLevel,
      ["resets"] = Stats.Resets,
      ["strength"] = Stats.BaseStrength,
      ["agility"] = Stats.BaseAgility,
      ["vitality"] = Stats.BaseVitality,
      ["energy"] = Stats.BaseEnergy,
      ["leadership"] = Stats.BaseLeadership
    };

  /// <summary>
  /// Copies only definition, slot and level of each item, so the free-space search runs on detached
  /// copies rather than the account's real items.
  /// </summary>
  sealed class PreviewStorage : ItemStorage
  {
    internal PreviewStorage(ItemStorage source)
    {
      Items = source.Items.Select(i => new Item
      {
        Definition = i.Definition,
        ItemSlot = i.ItemSlot,
        Level = i.Level
      }).ToList();
    }
  }

  /// <summary>
  /// Passes no item id, so only the patch is validated and applied.
  /// </summary>
  [AdminOperation(AdminRole.Operator, ReadOnly = false)]
  public ValueTask<JsonObject> UpdateAsync(
    string characterName, string patch, bool apply, string confirmationToken,
    CancellationToken cancellationToken)
    => ChangeAsync(characterName, patch, null, 0, false, apply, confirmationToken, cancellationToken);

  /// <summary>
  /// Passes an empty patch "{}", so only the item is added and no stat, money or position changes.
  /// </summary>
  [AdminOperation(AdminRole.Operator, ReadOnly = false)]
  public ValueTask<JsonObject> AddItemAsync(
    string characterName, Guid itemId, byte level, bool vault, bool apply, string confirmationToken,
    CancellationToken cancellationToken)
    => ChangeAsync(characterName, "{}", itemId, level, vault, apply, confirmationToken, cancellationToken);

  /// <summary>
  /// Stats are ordered by definition id so that repeated snapshots list them in a stable order.
  /// Money and mapId become null when the inventory or current map is missing.
  /// </summary>
  static JsonObject Snapshot(Character character) => new()
  {
    ["id"] = character.Id.ToString(),
    ["stats"] = JsonSerializer.SerializeToNode(
      character.Attributes.OrderBy(a => a.Definition.Id)
        .Select(a => new { id = a.Definition.Id, value = a.Value })),
    ["money"] = character.Inventory?.Money,
    ["mapId"] = character.CurrentMap?.GetId().ToString(),
    ["x"] = character.PositionX,
    ["y"] = character.PositionY
  };

  /// <summary>
  /// Rejects the whole patch if any field is unknown or out of range, before anything is changed.
  /// Level and masterLevel are capped by configuration, and other stats by their attribute
  /// definition's maximum. A stat the character lacks is rejected. For example, level 0 fails
  /// because its minimum is 1, while strength 0 passes if that attribute exists.
  /// </summary>
  static void ValidateStats(JsonObject patch, Character character, DataModel.Configuration.GameConfiguration config)
  {
    foreach (var (field, node) in patch)
    {
      if (EditableStats.TryGetValue(field, out var definition))
      {
        var current = character.Attributes.SingleOrDefault(a => a.Definition.Id == definition.Id);
        var maximum = field == "level" ? config.MaximumLevel
          : field == "masterLevel" ? config.MaximumMasterLevel
          : current?.Definition.MaximumValue ?? int.MaxValue;
        // Null, non-numeric or non-int values fail TryGetValue<int> and are rejected like
        // out-of-range numbers.
        if (node is not JsonValue value || !value.TryGetValue<int>(out var number) ||
            number < (field == "level" ? 1 : 0) || number > maximum || current is null)
          throw new AdminOperationException("A stat is missing or outside its configured range. Use characters_get to inspect it.",
            AdminOperationErrorKind.InvalidInput);
      }
      else if (field is "money" or "mapNumber" or "x" or "y")
      {
        // x and y are capped at byte.MaxValue because the closure stores them as bytes. mapNumber
        // must equal the Number of some configured map.
        if (node is not JsonValue value || !value.TryGetValue<int>(out var number) || number < 0 ||
            ((field is "x" or "y") && number > byte.MaxValue) ||
            (field == "money" && number > config.MaximumInventoryMoney) ||
            (field == "mapNumber" && config.Maps.All(m => m.Number != number)))
          throw new AdminOperationException("Money or position is outside its configured range.",
            AdminOperationErrorKind.InvalidInput);
      }
      else
        throw new AdminOperationException("Unknown character field. Allowed fields: level, masterLevel, resets, strength, agility, vitality, energy, leadership, money, mapNumber, x, y.",
          AdminOperationErrorKind.InvalidInput);
    }
  }

  /// <summary>
  /// The item parameters are used only when itemId has a value. Otherwise the patch alone drives
  /// the change.
  /// </summary>
  async ValueTask<JsonObject> ChangeAsync(
    string characterName, string patch, Guid? itemId, byte level, bool vault,
    bool apply, string? token, CancellationToken cancellationToken)
  {
    // The role check comes first, and the returned actor is passed to RunAsync later.
    var actor = await AdminChangeExecution.RequireAsync(executor, settings, AdminRoles.Operator, cancellationToken).ConfigureAwait(false);
    // Replaces the caller's token with one that also cancels after one minute. Every later await,
    // including the gate wait, is then bounded.
    using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    timeout.CancelAfter(TimeSpan.FromMinutes(1));
    cancellationToken = timeout.Token;
    // Only applying requests take the confirmation gate, so previews do not queue. The gate stays
    // held until the method returns, including the reservation release.
    using var gate = apply ? await confirmations.Gate.LockAsync(cancellationToken).ConfigureAwait(false) : null;
    using var read = new ConfigurationReadScope();
    await read.LoadAsync(persistence, configurations, cancellationToken).ConfigureAwait(false);
    var config = read.Configuration;

    // This first lookup checks the account state before reserving. Accounts that are not offline,
    // banned or deleted need the Administrator role.
    using var context = persistence.CreateNewPlayerContext(config);
    var account = await context.GetAccountByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false) ??
      throw new AdminOperationException("Character not found.", AdminOperationErrorKind.InvalidInput);
    if (account.State is not (AccountState.Offline or AccountState.Banned or AccountState.Deleted))
      await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);

    // The same random id is passed to reserve and release, tying the release to this reservation.
    var reservationId = System.Security.Cryptography.RandomNumberGenerator.GetInt32(256, int.MaxValue);
    JsonObject? result = null;
    Exception? operationFailure = null;
    try
    {
      // A failed reservation throws Conflict inside the try, so the release below is still
      // attempted.
      if (!await login.TryReserveAccountAsync(account.LoginName, reservationId).ConfigureAwait(false))
        throw new AdminOperationException(
          "The account is online, reserved, or its login state is unavailable. Disconnect it first; in distributed deployments, log in and out once to initialize a new account's login state.",
          AdminOperationErrorKind.Conflict);

      // Reloads the account in a fresh context after reserving. Edits then act on state read while
      // the login is held, and this context is the one saved.
      using var edit = persistence.CreateNewPlayerContext(config);
      account = await edit.GetAccountByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false) ??
        throw new AdminOperationException("Character no longer exists.", AdminOperationErrorKind.Conflict);
      var character = account.Characters.Single(c => c.Name == characterName);
      // The state check is repeated on fresh data. Game master characters also require
      // Administrator.
      if (account.State is not (AccountState.Offline or AccountState.Banned or AccountState.Deleted) ||
          character.CharacterStatus is CharacterStatus.GameMaster)
        await executor.RequireAsync(AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);

      // The before snapshot records account state and character status alongside the values. The
      // after snapshot is cloned from it below.
      var before = Snapshot(character);
      before["accountState"] = account.State.ToString();
      before["characterStatus"] = character.CharacterStatus.ToString();
      JsonObject changes = ConfigurationPatch.Parse(patch);
      // Validation throws before any item lookup or mutation.
      ValidateStats(changes, character, config);
      var after = before.DeepClone().AsObject();
      ItemStorage? storage = null;
      ItemDefinition? definition = null;
      byte? slot = null;

      if (itemId is { } definitionId)
      {
        definition = config.Items.SingleOrDefault(d => d.GetId() == definitionId) ??
          throw new AdminOperationException("Item definition not found.", AdminOperationErrorKind.InvalidInput);
        // For example, a level of 10 against a definition maximum of 9 is rejected.
        if (level > definition.MaximumItemLevel)
          throw new AdminOperationException("The requested item level exceeds its definition's maximum.",
            AdminOperationErrorKind.InvalidInput);
        storage = vault ? account.Vault : character.Inventory;
        if (storage is null)
          throw new AdminOperationException("The character has no inventory or the account has no vault. Open it in game first.",
            AdminOperationErrorKind.Conflict);
        // The vault uses the warehouse size directly. The inventory grid covers only the base bag:
        // its size minus the equippable slots, offset past those slots.
        var solver = new PreviewStorage(storage);
        var inventory = vault
          ? new Storage(InventoryConstants.WarehouseSize, 0, 0, solver)
          : new Storage(InventoryConstants.GetInventorySize(0) - InventoryConstants.EquippableSlotsCount, 0,
            InventoryConstants.EquippableSlotsCount, new ItemStorageAdapter(solver, 0, InventoryConstants.GetInventorySize(0)));
        // Returns the first fitting slot for an item of this definition and level, or null when
        // nothing fits.
        slot = inventory.CheckInvSpace(new Item { Definition = definition, Level = level });
        if (slot is null)
          throw new AdminOperationException("The base bag or vault has no free rectangle for this item. Free space first.",
            AdminOperationErrorKind.Conflict);
        // Lists the storage contents by slot so the confirmation shows where the new item lands.
        before["storage"] = JsonSerializer.SerializeToNode(storage.Items.OrderBy(i => i.ItemSlot).Select(i => new
        {
          id = i.GetId(),
          slot = i.ItemSlot,
          definition = i.Definition?.GetId(),
          level = i.Level,
          durability = i.Durability
        }));
        after["addItem"] = JsonSerializer.SerializeToNode(new
        {
          itemId,
          level,
          vault,
          slot
        });
      }
      else
      {
        // Records the requested patch values, not a merged result.
        after["requestedValues"] = changes.DeepClone();
      }

      var operation = itemId is null ? "characters_update" : "characters_add_item";
      // All mutations live in the closure, so nothing is changed or saved unless RunAsync invokes
      // it.
      result = await AdminChangeExecution.RunAsync(
        executor, confirmations, actor, AdminRoles.Operator,
        operation,
        new { characterName, patch, itemId, level, vault },
        new JsonObject { ["before"] = before, ["after"] = after },
        apply, token,
        async () =>
        {
          foreach (var (field, node) in changes)
          {
            if (EditableStats.TryGetValue(field, out var stat))
            {
              // ValidateStats already proved this value is a valid int and that the attribute
              // exists.
              var number = node!.GetValue<int>();
              character.Attributes.Single(a => a.Definition.Id == stat.Id).Value = number;
              continue;
            }
            switch (field)
            {
              case "money":
                (character.Inventory ??
                  throw new AdminOperationException("Inventory is missing.", AdminOperationErrorKind.Conflict)).Money = node!.GetValue<int>();
                break;
              case "mapNumber":
                var mapNumber = node!.GetValue<int>();
                // Validation guaranteed a map with this Number exists.
                character.CurrentMap = config.Maps.Single(m => m.Number == mapNumber);
                break;
              case "x":
                character.PositionX = node!.GetValue<byte>();
                break;
              case "y":
                character.PositionY = node!.GetValue<byte>();
                break;
              default:
                throw new AdminOperationException("Unknown character field.", AdminOperationErrorKind.InvalidInput);
            }
          }

          // Runs only when the item branch found a definition, storage and slot.
          if (definition is not null && storage is not null && slot is { } targetSlot)
          {
            // Created through the edit context so the save below persists it. Durability starts at
            // the definition's value.
            var item = edit.CreateNew<Item>();
            item.Definition = definition;
            item.Level = level;
            item.Durability = definition.Durability;
            item.ItemSlot = targetSlot;
            storage.Items.Add(item);
          }

          // A single save commits stat, position, money and item changes together.
          await AdminChangeExecution.SaveAsync(edit, cancellationToken).ConfigureAwait(false);
      }, cancellationToken).ConfigureAwait(false);
    }
    catch (Exception exception)
    {
      // The failure is held rather than rethrown, so the reservation release below still runs.
      operationFailure = exception;
    }
    try
    {
      await login.ReleaseAccountReservationAsync(account.LoginName, reservationId).ConfigureAwait(false);
    }
    catch (Exception releaseFailure)
    {
      // A failed release is reported as Uncertain. It wraps both failures when the operation also
      // failed.
      throw new AdminOperationException(
        "The offline edit or preview finished, but releasing its login reservation could not be confirmed. Check the current state and login coordination before retrying.",
        AdminOperationErrorKind.Uncertain,
        operationFailure is null ? releaseFailure : new AggregateException(operationFailure, releaseFailure));
    }
    // Rethrows the original failure with its stack trace kept.
    if (operationFailure is not null) ExceptionDispatchInfo.Capture(operationFailure).Throw();
    // Guards against RunAsync returning without a result.
    return result ?? throw new InvalidOperationException("The offline operation produced no result.");
  }
}
