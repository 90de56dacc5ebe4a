/*
 * Applies administrator edits to the active game configuration: scalar updates, creation and
 * deletion of owned children, money-rate changes and reverts of earlier audited changes. Each
 * write requires an Administrator actor, loads the configuration into a fresh persistence context,
 * computes a before/after diff with SHA-256 fingerprints, and passes that diff and a mutation
 * closure to AdminChangeExecution.RunAsync. When applying, the shared confirmation gate is held
 * and the context enters configuration-edit mode before the configuration is loaded. After the
 * save, the configuration source is invalidated. Reverts read the "change" object recorded in an
 * audit entry, check that the current state still matches the recorded result, and then replay the
 * inverse mode.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations {
    /// <summary>
    /// Confirmed configuration writes with revertible audit snapshots.
    /// </summary>
    public sealed class ConfigurationWriteOperations {
        private readonly IPersistenceContextProvider persistence;
        /// <summary>
        /// Supplies the owner whose id selects the active configuration, and is invalidated after
        /// each saved write.
        /// </summary>
        private readonly IDataSource<GameConfiguration> configurations;
        private readonly AdminOperationExecutor executor;
        /// <summary>
        /// Its Gate lock is taken only when applying, so applied writes made through this class run
        /// one at a time in the process.
        /// </summary>
        private readonly AdminChangeConfirmation confirmations;
        private readonly AdminWriteSettings settings;
        private readonly IAdminAuditRepository audit;
        /// <summary>
        /// Receives reverts of audit entries whose change kind is "plugin".
        /// </summary>
        private readonly PluginWriteOperations plugins;

        /// <summary>
        /// Creates write operations over the active configuration only.
        /// </summary>
        /// <param name="persistence">Transactional context provider.</param>
        /// <param name="configurations">Source used to serialize changes on one authoritative owner.</param>
        /// <param name="executor">Access, workspace, request, and metrics enforcement.</param>
        /// <param name="confirmations">Dry runs, challenges, and process-local gate.</param>
        /// <param name="settings">Shared write safety settings.</param>
        /// <param name="audit">Repository that reads prior snapshots for revert.</param>
        public ConfigurationWriteOperations(IPersistenceContextProvider persistence,
            IDataSource<GameConfiguration> configurations, AdminOperationExecutor executor,
            AdminChangeConfirmation confirmations, AdminWriteSettings settings, IAdminAuditRepository audit,
            PluginWriteOperations plugins) {
            // The dependencies are stored as given, and the constructor performs no checks on
            // them.
            this.persistence = persistence;
            this.configurations = configurations;
            this.executor = executor;
            this.confirmations = confirmations;
            this.settings = settings;
            this.audit = audit;
            this.plugins = plugins;
        }

        /// <summary>
        /// Replaces one patchable scalar configuration object.
        /// </summary>
        /// <param name="type">Configuration type.</param>
        /// <param name="id">Identifier of the object.</param>
        /// <param name="patch">JSON object with patchable fields.</param>
        /// <param name="apply">False only returns a durable dry run.</param>
        /// <param name="confirmationToken">Required for apply.</param>
        /// <param name="cancellationToken">Operation cancellation.</param>
        /// <returns>Structured update result.</returns>
        [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
        public ValueTask<JsonObject> UpdateAsync(string type, Guid id, string patch, bool apply,
            string? confirmationToken, CancellationToken cancellationToken) =>
            this.ChangeAsync("config_update", "update", type, id, null, null, null, patch, apply, confirmationToken, cancellationToken);

        /// <summary>
        /// Adds one object to a compiler-discovered owned aggregate collection.
        /// </summary>
        /// <param name="parentType">Parent configuration type.</param>
        /// <param name="parentId">Parent identifier.</param>
        /// <param name="collection">Child collection field name.</param>
        /// <param name="values">Complete JSON values for the new child.</param>
        /// <param name="apply">False only returns a durable dry run.</param>
        /// <param name="confirmationToken">Required for apply.</param>
        /// <param name="cancellationToken">Operation cancellation.</param>
        /// <returns>Structured create result.</returns>
        [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
        public ValueTask<JsonObject> CreateAsync(string parentType, Guid parentId, string collection,
            string values, bool apply, string? confirmationToken, CancellationToken cancellationToken) =>
            this.ChangeAsync("config_create", "create", string.Empty, Guid.Empty, parentType, parentId,
                collection, values, apply, confirmationToken, cancellationToken);

        /// <summary>
        /// Deletes one owned child under the same identity and reference guards as updates.
        /// </summary>
        /// <param name="parentType">Parent configuration type.</param>
        /// <param name="parentId">Parent identifier.</param>
        /// <param name="collection">Child collection field name.</param>
        /// <param name="id">Child identifier.</param>
        /// <param name="apply">False only returns a durable dry run.</param>
        /// <param name="confirmationToken">Required for apply.</param>
        /// <param name="cancellationToken">Operation cancellation.</param>
        /// <returns>Structured delete result.</returns>
        [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
        public ValueTask<JsonObject> DeleteAsync(string parentType, Guid parentId, string collection, Guid id,
            bool apply, string? confirmationToken, CancellationToken cancellationToken) =>
            this.ChangeAsync("config_delete", "delete", string.Empty, id, parentType, parentId,
                collection, "{}", apply, confirmationToken, cancellationToken);

        /// <summary>
        /// Reverses one successful configuration audit entry using its durable diff snapshot.
        /// </summary>
        /// <param name="auditId">Successful audit entry identifier.</param>
        /// <param name="apply">False only returns a durable dry run.</param>
        /// <param name="confirmationToken">Required for apply.</param>
        /// <param name="cancellationToken">Operation cancellation.</param>
        /// <returns>Structured revert result.</returns>
        [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
        public async ValueTask<JsonObject> RevertAsync(Guid auditId, bool apply, string? confirmationToken,
            CancellationToken cancellationToken) {
            // The Administrator requirement is checked before the audit entry is read. The methods
            // called below check it again themselves.
            AdminActor actor = await AdminChangeExecution.RequireAsync(this.executor, this.settings,
                AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
            AdminAuditEntry? entry = await this.audit.GetAsync(auditId, cancellationToken).ConfigureAwait(false);
            // A missing entry, a non-"Succeeded" outcome or an operation name outside this list
            // all produce the same Conflict. "audit_revert" is listed, so a revert can itself be
            // reverted.
            if (entry is null || entry.Outcome != "Succeeded" || entry.Operation is not ("config_update" or "spawns_update" or "config_create" or "config_delete" or "plugins_set_active" or "plugins_update_configuration" or "rates_set" or "drops_update" or "audit_revert")) {
                throw new AdminOperationException("Only successful configuration changes can be reverted. Operational actions cannot be reverted.", AdminOperationErrorKind.Conflict);
            }
            // The diff sits under "change" in the stored result. If that key is absent, change is
            // null, every kind test below is false, and the type/id check throws.
            JsonObject? change = (JsonNode.Parse(entry.ResultJson) as JsonObject)?["change"] as JsonObject;
            // Money-rate reverts set the rate back to "before". The recorded "after" value and
            // state identity become the expected current state, so a rate that has moved since
            // then is refused.
            if (change?["kind"]?.GetValue<string>() == "moneyRate") {
                return await this.UpdateMoneyRateAsync(change["before"]!.GetValue<float>(), apply,
                    confirmationToken, cancellationToken, change["after"]!.GetValue<float>(), auditId,
                    change["stateIdentity"]?.GetValue<string>()).ConfigureAwait(false);
            }
            // Plugin entries are handed over whole, because their diff shape differs from
            // configuration diffs.
            if (change?["kind"]?.GetValue<string>() == "plugin") {
                return await this.plugins.RevertFromAuditAsync(entry, apply, confirmationToken, cancellationToken).ConfigureAwait(false);
            }
            // Every remaining path needs the recorded type name and an id that parses as a Guid.
            if (change?["type"]?.GetValue<string>() is not { } type || !Guid.TryParse(change["id"]?.GetValue<string>(), out Guid itemId)) {
                throw new AdminOperationException("This audit entry has no complete reversible configuration diff.", AdminOperationErrorKind.Conflict);
            }
            JsonObject? before = change["before"] as JsonObject, after = change["after"] as JsonObject;
            string? kind = change["kind"]?.GetValue<string>(), parentType = change["parentType"]?.GetValue<string>();
            // An unparsable or absent parentId becomes null. ChangeAsync then resolves the type by
            // name, and a delete fails its collection-membership check.
            Guid? parentId = Guid.TryParse(change["parentId"]?.GetValue<string>(), out Guid parsedParent) ? parsedParent : null;
            string? collection = change["collection"]?.GetValue<string>();
            // A create is undone by deleting the created child. The recorded "after" snapshot is
            // the expected current state, so a child edited since the create is refused.
            if (kind == "create" && after is not null) {
                return await this.ChangeAsync("audit_revert", "delete", type, itemId, parentType, parentId, collection, "{}", apply, confirmationToken, cancellationToken, after, auditId).ConfigureAwait(false);
            }
            // A delete is undone by recreating the child from its full "before" snapshot with the
            // original id. ChangeAsync refuses this when that id already exists.
            if (kind == "delete" && before is not null) {
                return await this.ChangeAsync("audit_revert", "create", type, itemId, parentType, parentId, collection, before.ToJsonString(), apply, confirmationToken, cancellationToken, null, auditId).ConfigureAwait(false);
            }
            // This rejects every kind other than the three handled ones, including a missing kind,
            // and also an update that lacks either half.
            if (kind != "update" || before is null || after is null) {
                throw new AdminOperationException("This entry cannot be reverted.", AdminOperationErrorKind.Conflict);
            }
            // The recorded "before" fields become the patch. The current object must match both
            // the recorded "after" fields and the afterFingerprint, which also covers binary and
            // child data outside the patched fields.
            return await this.ChangeAsync("audit_revert", "update", type, itemId, null, null,
                null, before.ToJsonString(), apply, confirmationToken, cancellationToken, after, auditId,
                change["afterFingerprint"]?.GetValue<string>()).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the same update path as UpdateAsync, but records the caller-chosen operation name
        /// in the audit.
        /// </summary>
        internal ValueTask<JsonObject> UpdateTaskAsync(string operation, string type, Guid id,
            string patch, bool apply, string? token, CancellationToken cancellationToken) =>
            this.ChangeAsync(operation, "update", type, id, null, null, null, patch,
                apply, token, cancellationToken);

        /// <summary>
        /// Only reverts pass expected, revertedAuditId and expectedIdentity. A non-null
        /// revertedAuditId switches the audit operation from "rates_set" to "audit_revert".
        /// </summary>
        internal async ValueTask<JsonObject> UpdateMoneyRateAsync(float value, bool apply,
            string? token, CancellationToken cancellationToken, float? expected = null,
            Guid? revertedAuditId = null, string? expectedIdentity = null) {
            AdminActor actor = await AdminChangeExecution.RequireAsync(this.executor, this.settings,
                AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
            // Rejects NaN, infinities and negative values. Zero is accepted.
            if (!float.IsFinite(value) || value < 0F) {
                throw new AdminOperationException(
                    "Use a finite nonnegative money amount multiplier.",
                    AdminOperationErrorKind.InvalidInput);
            }
            using IDisposable? gate = apply
                ? await this.confirmations.Gate.LockAsync(cancellationToken).ConfigureAwait(false)
                : null;
            using IContext context = this.persistence.CreateNewContext();
            // Dry runs neither take the gate nor enter edit mode. Only applied changes start a
            // configuration edit on contexts that support it.
            if (apply && context is IConfigurationEditContext edit) {
                await edit.BeginConfigurationEditAsync(cancellationToken).ConfigureAwait(false);
            }

            // Only the owner's id is used here. The configuration is reloaded through this
            // context, which is the context saved in the apply step.
            GameConfiguration config = await context
                .GetByIdAsync<GameConfiguration>(
                    (await this.configurations.GetOwnerAsync(cancellationToken: cancellationToken)
                        .ConfigureAwait(false)).GetId(), cancellationToken).ConfigureAwait(false)
                ?? throw new AdminOperationException(
                    "The active configuration could not be loaded.",
                    AdminOperationErrorKind.Conflict);
            // Exactly one global attribute must match the MoneyAmountRate definition, and it must
            // be IAssignable. Zero matches or duplicates are refused instead of picking one.
            ConstValueAttribute[] matching = config.GlobalBaseAttributeValues
                .Where(a => a.Definition.Id == Stats.MoneyAmountRate.Id).ToArray();
            if (matching.Length != 1
                || matching[0] is not IAssignable assignable) {
                throw new AdminOperationException(
                    "Expected one configured global MoneyAmountRate attribute. Configure it in the panel first.",
                    AdminOperationErrorKind.Conflict);
            }
            ConstValueAttribute target = matching[0];
            // Joins the attribute id in hyphenated "D" form with its AggregateType, for example
            // "<guid>:<aggregate type>". A revert then fails if the attribute was replaced or its
            // aggregate type changed.
            string stateIdentity = $"{target.GetId():D}:{target.AggregateType}";
            // Exact float comparison. Example: a change from 1.5 to 2 is reverted with value 1.5
            // and expected 2; if the current value is 2.5, the revert is refused.
            if ((expected is not null && target.Value != expected) ||
                (expectedIdentity is not null && expectedIdentity != stateIdentity)) {
                throw new AdminOperationException(
                    "The money rate changed after the audited operation. Revert refused.",
                    AdminOperationErrorKind.Conflict);
            }
            // The new value is copied onto the existing attribute through IAssignable. The
            // attribute is not swapped out of the collection, so its id and the state identity
            // remain the same.
            ConstValueAttribute candidate = new(value, target.Definition, target.AggregateType);
            // RevertAsync reads exactly these keys back when it handles kind "moneyRate".
            JsonObject change = new() {
                ["kind"] = "moneyRate",
                ["id"] = target.GetId().ToString(),
                ["stateIdentity"] = stateIdentity,
                ["before"] = target.Value,
                ["after"] = value
            };
            // The request values and the diff are sent to RunAsync together with apply and token,
            // along with the closure that performs the write.
            return await AdminChangeExecution.RunAsync(this.executor, this.confirmations, actor,
                AdminRoles.Administrator, revertedAuditId is null ? "rates_set" : "audit_revert",
                new { value, revertedAuditId }, change, apply, token, async () => {
                    // Assign, save, invalidate: the source is reset only after the save, so
                    // reloads see the persisted rate.
                    assignable.AssignValuesOf(candidate, config);
                    await AdminChangeExecution.SaveAsync(context, cancellationToken).ConfigureAwait(false);
                    await this.configurations.InvalidateAsync().ConfigureAwait(false);
                }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks that every non-scalar patched value refers only to objects listed in the active
        /// configuration. Null values are skipped, so clearing a reference passes.
        /// </summary>
        private static void ValidateReferences(GameConfiguration config,
            IReadOnlyDictionary<PropertyInfo, object?> values) {
            foreach (var (property, value) in values.Where(p => p.Value is not null && !ConfigurationPatch.IsScalar(p.Key.PropertyType))) {
                // For a reference collection, the element type picks the enumerable; for a single
                // reference, the property type itself does.
                Type referenced = ConfigurationPatch.IsReferenceCollection(property)
                    ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
                HashSet<Guid> allowed = GameConfigurationHelper.Enumerables[referenced](config).Cast<object>().Select(o => o.GetId()).ToHashSet();
                // A list is checked element by element; a single reference is wrapped as a
                // one-item sequence.
                IEnumerable<object> selected = value is List<object> selection
                    ? selection : [value!];
                if (selected.Any(o => !allowed.Contains(o.GetId()))) {
                    throw new AdminOperationException("References must belong to the active game configuration.",
                        AdminOperationErrorKind.InvalidInput);
                }
            }
        }

        /// <summary>
        /// Hashes a snapshot into uppercase hex SHA-256. Byte-array properties and the ids of
        /// aggregate children are added to a copy, so differences the JSON snapshot may not show
        /// still change the hash.
        /// </summary>
        private static string Fingerprint(JsonObject? value, object? item, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type) {
            if (value is null) {
                // A missing snapshot, as for a create's "before" or a delete's "after", hashes the
                // literal text "null".
                return Convert.ToHexString(SHA256.HashData("null"u8));
            }

            // Works on a deep clone so the caller's snapshot, which is also stored in the diff, is
            // not modified.
            JsonObject canonical = value.DeepClone().AsObject();
            // Properties are visited in ordinal name order so the added keys are always appended
            // in the same order.
            foreach (PropertyInfo property in type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).OrderBy(p => p.Name, StringComparer.Ordinal)) {
                object? propertyValue = item is null ? null : property.GetValue(item);
                if (propertyValue is byte[] bytes) {
                    // Byte arrays contribute only their own SHA-256 under a "$binary:" key, which
                    // keeps the canonical JSON small.
                    canonical["$binary:" + property.Name] = Convert.ToHexString(SHA256.HashData(bytes));
                } else if (property.IsDefined(typeof(MemberOfAggregateAttribute))
                    && propertyValue is System.Collections.IEnumerable children) {
                    // Child ids are sorted ordinally, so reordering a collection leaves the
                    // fingerprint unchanged.
                    canonical["$children:" + property.Name] = new JsonArray([.. children.Cast<object>().Select(c => c.GetId().ToString()).Order(StringComparer.Ordinal).Select(id => (JsonNode)JsonValue.Create(id)!)]);
                }
            }
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(canonical.ToJsonString())));
        }

        /// <summary>
        /// Copies only the patched fields, in ordinal name order. A field absent from the snapshot
        /// is written as JSON null.
        /// </summary>
        private static JsonObject SelectFields(JsonObject snapshot, IEnumerable<PropertyInfo> fields) {
            JsonObject result = [];
            foreach (PropertyInfo field in fields.OrderBy(p => p.Name, StringComparer.Ordinal)) {
                result[field.Name] = snapshot[field.Name]?.DeepClone();
            }
            return result;
        }

        /// <summary>
        /// Builds a throwaway copy of the object: public settable properties are copied from item,
        /// then the patch is overlaid and the result validated. This gives the "after" snapshot and
        /// rejects bad patches while the real object is still unchanged.
        /// </summary>
        private static object Candidate(object? item, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] Type type,
            IReadOnlyDictionary<PropertyInfo, object?> values) {
            // Requires a public parameterless constructor. For creates, item is null, so the
            // candidate starts from default values.
            object candidate = Activator.CreateInstance(type)
                ?? throw new AdminOperationException("This configuration type cannot be constructed.",
                AdminOperationErrorKind.Conflict);
            if (item is not null) {
                foreach (PropertyInfo property in type.GetProperties().Where(p => p.CanRead
                    && p.SetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0)) {
                    property.SetValue(candidate, property.GetValue(item));
                }
            }
            // Reference collections are skipped here; their "after" values are written directly
            // into the snapshot later in ChangeAsync.
            foreach (var (property, value) in values.Where(v => !ConfigurationPatch.IsReferenceCollection(v.Key))) {
                property.SetValue(candidate, value);
            }
            ConfigurationPatch.Validate(candidate);
            return candidate;
        }

        /// <summary>
        /// Searches only the active configuration, so ids from other configurations are rejected
        /// rather than edited. The configuration itself is its root, which the helper's
        /// enumerables don't list.
        /// </summary>
        private static object Find(GameConfiguration config, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type, Guid id) =>
            (type == typeof(GameConfiguration) ? [config] : GameConfigurationHelper.Enumerables[type](config).Cast<object>())
                .FirstOrDefault(o => o.GetId() == id)
            ?? throw new AdminOperationException("The configuration object is not part of the active game configuration.",
                AdminOperationErrorKind.InvalidInput);

        /// <summary>
        /// Accepts only a property marked MemberOfAggregate whose declared type is exactly
        /// ICollection&lt;T&gt;. Other collection types are rejected even if they implement it.
        /// </summary>
        private static (PropertyInfo Property, Type ItemType)
            Collection([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] Type type,
            string name) {
            PropertyInfo? property = type.GetProperty(name);
            if (property is null
                || !property.IsDefined(typeof(MemberOfAggregateAttribute))
                || !property.PropertyType.IsGenericType
                || property.PropertyType.GetGenericTypeDefinition() != typeof(ICollection<>)) {
                throw new AdminOperationException("Choose an aggregate ICollection field from config_describe.", AdminOperationErrorKind.InvalidInput);
            }
            Type itemType = property.PropertyType.GetGenericArguments()[0];
            // The item type must also pass ConfigurationPatch.Resolve by its name.
            ConfigurationPatch.Resolve(itemType.Name);
            return (property, itemType);
        }

        /// <summary>
        /// Allows a delete only when the object can be fully rebuilt by a revert and nothing else
        /// depends on it. Any failed guard throws Conflict.
        /// </summary>
        private static void CheckDeletion(GameConfiguration config, object item, object? parent,
            PropertyInfo? owningCollection, [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicProperties)] Type type) {
            // A revert of a delete recreates the object through construction, so types without a
            // parameterless constructor are refused.
            if (type.GetConstructor(Type.EmptyTypes) is null) {
                throw new AdminOperationException(
                    "This immutable configuration type has no safe reconstruction path. Use the panel to manage it.",
                    AdminOperationErrorKind.Conflict);
            }
            // Any non-null public settable property other than Id that lies outside the patchable
            // fields would be missing from the snapshot. Its value would be lost on revert, so
            // such objects are refused.
            HashSet<string> restorable = ConfigurationPatch.Fields(type, false).Select(p => p.Name)
                .ToHashSet(StringComparer.Ordinal);
            if (type.GetProperties().Any(p => p.SetMethod?.IsPublic == true && p.Name != "Id"
                && !restorable.Contains(p.Name) && p.GetValue(item) is not null)) {
                throw new AdminOperationException(
                    "The object contains fields outside the safe snapshot. Use the panel to manage it; deleting it here would lose data needed for reversal.",
                    AdminOperationErrorKind.Conflict);
            }
            // A non-empty aggregate collection or a non-null aggregate member counts as an owned
            // child; an empty collection does not.
            if (type.GetProperties().Where(p => p.IsDefined(typeof(MemberOfAggregateAttribute)))
                .Any(p => p.GetValue(item) is System.Collections.IEnumerable children
                    ? children.Cast<object>().Any() : p.GetValue(item) is not null)) {
                throw new AdminOperationException(
                    "The object owns child objects. Remove them in separate reviewed steps before deleting it.",
                    AdminOperationErrorKind.Conflict);
            }
            // Scans every object in every listed enumerable and every readable non-scalar property
            // for a reference-equal link to the item.
            foreach ((Type candidateType, Func<GameConfiguration, System.Collections.IEnumerable> enumerate) in GameConfigurationHelper.Enumerables) {
                foreach (object candidate in enumerate(config).Cast<object>()) {
                    foreach (PropertyInfo property in candidateType.GetProperties().Where(
                        p => p.CanRead && p.GetIndexParameters().Length == 0 && !ConfigurationPatch.IsScalar(p.PropertyType))) {
                        // Because && binds before ||, this skips the parent's own owning
                        // collection and every property of the item itself.
                        if (candidate == parent && property.Name == owningCollection!.Name || candidate == item) {
                            continue;
                        }
                        object? value = property.GetValue(candidate);
                        if (!ReferenceEquals(value, item)
                            && !(value is System.Collections.IEnumerable values && values.Cast<object>().Any(v => ReferenceEquals(v, item)))) {
                            continue;
                        }
                        throw new AdminOperationException(
                            "The object is still referenced by another configuration object. Remove the reference before deleting it.",
                            AdminOperationErrorKind.Conflict);
                    }
                }
            }
        }

        /// <summary>
        /// Shared core for update, create, delete and revert. It resolves the target, compares the
        /// current state with any expected state, converts and validates the patch, builds the
        /// diff, and runs the mutation through RunAsync.
        /// </summary>
        private async ValueTask<JsonObject> ChangeAsync(string operation, string mode, string typeName,
            Guid id, string? parentType, Guid? parentId, string? collection, string patch, bool apply,
            string? token, CancellationToken cancellationToken, JsonObject? expected = null,
            Guid? auditId = null, string? expectedFingerprint = null) {
            AdminActor actor = await AdminChangeExecution.RequireAsync(this.executor, this.settings,
                AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
            using IDisposable? gate = apply
                ? await this.confirmations.Gate.LockAsync(cancellationToken).ConfigureAwait(false)
                : null;
            using IContext context = this.persistence.CreateNewContext();
            // As with money-rate changes, dry runs skip the gate and edit mode.
            if (apply && context is IConfigurationEditContext edit) {
                await edit.BeginConfigurationEditAsync(cancellationToken).ConfigureAwait(false);
            }

            GameConfiguration config = await context
                .GetByIdAsync<GameConfiguration>(
                    (await this.configurations.GetOwnerAsync(cancellationToken: cancellationToken)
                        .ConfigureAwait(false)).GetId(), cancellationToken)
                .ConfigureAwait(false)
                ?? throw new AdminOperationException("The active game configuration could not be loaded.",
                    AdminOperationErrorKind.Conflict);

            object? parent = null;
            PropertyInfo? collectionProperty = null;
            Type type;
            // All three parent values are required for the child path, and the child type then
            // comes from the collection. Otherwise typeName is resolved, which is what update
            // requests use.
            if (parentType is not null && parentId is not null && collection is not null) {
                Type resolvedParentType = ConfigurationPatch.Resolve(parentType);
                parent = Find(config, resolvedParentType, parentId.Value);
                (PropertyInfo property, Type childType) = Collection(resolvedParentType, collection);
                collectionProperty = property;
                type = childType;
            } else {
                type = ConfigurationPatch.Resolve(typeName);
            }

            // Only a create with an explicit id, meaning the revert of a delete, reaches this
            // check. CreateAsync passes Guid.Empty and skips it.
            if (mode == "create" && id != Guid.Empty
                && await context.GetByIdAsync(id, type, cancellationToken).ConfigureAwait(false) is not null) {
                throw new AdminOperationException("The deleted object's identifier already exists. Revert refused.",
                    AdminOperationErrorKind.Conflict);
            }

            // Server definitions are loaded by id from the context rather than found through the
            // configuration's enumerables. The next check then ties them to the active
            // configuration.
            object? item = mode == "create" ? null
                : type == typeof(GameServerDefinition)
                    ? await context.GetByIdAsync<GameServerDefinition>(id, cancellationToken).ConfigureAwait(false)
                    : Find(config, type, id);
            // Reads as (missing item outside create) or (server belonging to another
            // configuration). Find has already thrown for other missing types.
            if ((mode != "create" && item is null)
                || item is GameServerDefinition server
                && server.GameConfiguration?.GetId() != config.GetId()) {
                throw new AdminOperationException(
                    "The object is not part of the active game configuration.",
                    AdminOperationErrorKind.InvalidInput);
            }
            // A delete needs a parent collection that actually contains the item. A request
            // without parent information fails here because collectionProperty is null.
            if (mode == "delete" && (collectionProperty?.GetValue(parent) is not System.Collections.IEnumerable existing
                || !existing.Cast<object>().Contains(item))) {
                throw new AdminOperationException(
                    "The object is not a child of the specified collection.",
                    AdminOperationErrorKind.InvalidInput);
            }
            JsonObject? before = item is null ? null : ConfigurationPatch.Snapshot(item, type);
            // Each recorded key must deep-equal the current snapshot, and the fingerprint catches
            // drift outside those keys. Example: an update revert fails if another edit changed
            // any recorded field after the update.
            if (expected is not null && expected.Any(pair => !JsonNode.DeepEquals(before?[pair.Key], pair.Value))
                || expectedFingerprint is not null && expectedFingerprint != Fingerprint(before, item, type)) {
                throw new AdminOperationException(
                    "The object changed after the recorded change. Revert refused; inspect the current configuration.",
                    AdminOperationErrorKind.Conflict);
            }
            // A delete carries no values. Otherwise the JSON patch is parsed and converted for the
            // resolved type, using this context.
            Dictionary<PropertyInfo, object?> values = mode == "delete" ? []
                : await ConfigurationPatch.ConvertAsync(type, ConfigurationPatch.Parse(patch), context,
                    cancellationToken).ConfigureAwait(false);
            ValidateReferences(config, values);
            // The "after" snapshot comes from the candidate copy, so a validation failure leaves
            // the real object unchanged.
            JsonObject? after = mode == "delete" ? null : ConfigurationPatch.Snapshot(
                Candidate(item, type, values), type);
            if (after is not null) {
                // Reference collections in "after" become lists of {"$ref": id} sorted by id when
                // patched. Otherwise they are copied from "before", or are empty for a create.
                foreach (PropertyInfo property in ConfigurationPatch.Fields(type, false).Where(ConfigurationPatch.IsReferenceCollection)) {
                    after[property.Name] = values.TryGetValue(property, out object? value)
                        ? new JsonArray([.. ((List<object>)value!).OrderBy(v => v.GetId()).Select(v => (JsonNode)new JsonObject { ["$ref"] = v.GetId().ToString() })])
                        : before?[property.Name]?.DeepClone() ?? new JsonArray();
                }
            }
            // Runs after the diff is built and before anything is sent to RunAsync.
            if (mode == "delete") {
                CheckDeletion(config, item!, parent, collectionProperty, type);
            }
            // Updates keep only the patched fields on both sides. Creates and deletes keep full
            // snapshots so a revert can rebuild or compare the whole object. Both fingerprints
            // take binary and child data from the existing item.
            JsonObject change = new() {
                ["kind"] = mode,
                ["type"] = type.Name,
                ["id"] = id.ToString(),
                ["parentType"] = parentType,
                ["parentId"] = parentId?.ToString(),
                ["collection"] = collection,
                ["beforeFingerprint"] = Fingerprint(before, item, type),
                ["afterFingerprint"] = Fingerprint(after, item, type),
                ["before"] = mode == "update" ? SelectFields(before!, values.Keys) : before,
                ["after"] = mode == "update" ? SelectFields(after!, values.Keys) : after
            };
            // The serialized diff is capped at 6,500 characters; larger changes are refused before
            // any confirmation step.
            if (change.ToJsonString().Length > 6_500) {
                throw new AdminOperationException("The configuration diff is too large for durable audit. Use a smaller object.",
                    AdminOperationErrorKind.InvalidInput);
            }

            // The anonymous object records the request as received, including any reverted audit
            // id.
            return await AdminChangeExecution.RunAsync(this.executor, this.confirmations,
                actor, AdminRoles.Administrator, operation,
                new { mode, type = typeName, id, parentType, parentId, collection, patch, auditId }, change,
                apply, token, async () => {
                    // The child is first removed from the parent's collection, then deleted
                    // through the generic IContext.DeleteAsync<T> for the resolved type. A false
                    // result is reported as Conflict.
                    if (mode == "delete") {
                        collectionProperty!.PropertyType.GetMethod("Remove")!
                            .Invoke(collectionProperty.GetValue(parent), [item]);
                        if (!await ((ValueTask<bool>)typeof(IContext).GetMethod(nameof(IContext.DeleteAsync))!
                            .MakeGenericMethod(type).Invoke(context, [item])!).ConfigureAwait(false)) {
                            throw new AdminOperationException("The object could not be deleted.",
                                AdminOperationErrorKind.Conflict);
                        }
                    } else {
                        // Updates write onto the loaded object. Creates make a new object, reusing
                        // the recorded id when a delete is being reverted.
                        object target = item ?? (id == Guid.Empty
                            ? context.CreateNew(type)
                            : context.CreateNewWithId(type, id));
                        // Writes the converted values onto the real object, after the candidate
                        // copy has passed validation.
                        ConfigurationPatch.Apply(target, values);
                        // New children are attached to the parent's collection. change["id"] is
                        // then set to the new object's id, because CreateAsync passes Guid.Empty.
                        if (item is null) {
                            collectionProperty!.PropertyType.GetMethod("Add")!
                                .Invoke(collectionProperty.GetValue(parent), [target]);
                            change["id"] = target.GetId().ToString();
                        }
                    }
                    // Save first, then invalidate the source, so later reads load the persisted
                    // configuration.
                    await AdminChangeExecution.SaveAsync(context, cancellationToken).ConfigureAwait(false);
                    await this.configurations.InvalidateAsync().ConfigureAwait(false);
                }, cancellationToken).ConfigureAwait(false);
        }
    }
}
