/*
 * Reads a CharacterQuestState from JSON, dispatching on each property's position in
 * PropertyDescriptions. The single collection (position 1) gets requirement states appended one at
 * a time, skipping nulls and items already contained. Other positions are assigned in
 * ReadPropertyValue. There, nullable keys and references are only written when non-null, while
 * value types are always written.
 */
#nullable disable

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// Produced by the persistence generator, matching the other reference-resolving converters.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CharacterQuestStateReferenceResolvingConverter : ReferenceResolvingConverterBase<CharacterQuestState>
{
    /// <summary>
    /// The array order fixes the case numbers. LastFinishedQuest and ActiveQuest each use a key /
    /// Raw model / data-model triple (positions 2–4 and 5–7). RawRequirementStates at position 1 is
    /// the only collection.
    /// </summary>
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), isCollection: false),
        new ReferenceResolvingProperty("RawRequirementStates", typeof(QuestMonsterKillRequirementState), isCollection: true),
        new ReferenceResolvingProperty("LastFinishedQuestId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawLastFinishedQuest", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition), isCollection: false),
        new ReferenceResolvingProperty("LastFinishedQuest", typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition), isCollection: false),
        new ReferenceResolvingProperty("ActiveQuestId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawActiveQuest", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.QuestDefinition), isCollection: false),
        new ReferenceResolvingProperty("ActiveQuest", typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition), isCollection: false),
        new ReferenceResolvingProperty("Group", typeof(short), isCollection: false),
        new ReferenceResolvingProperty("ClientActionPerformed", typeof(bool), isCollection: false)
    ];

    /// <summary>
    /// Forwards the static descriptions and ignoredTypes to the base class. The converter holds no
    /// per-instance data.
    /// </summary>
    public CharacterQuestStateReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {}

    /// <summary>
    /// Handles positions 0 and 2–9. Position 1 is a collection and reaches the default throw if
    /// passed here.
    /// </summary>
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CharacterQuestState target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                Guid value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                return;
            }
            // The last finished quest key is stored only when the nullable Guid has a value, so a
            // JSON null keeps any earlier key.
            case 2:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.LastFinishedQuestId = value;
                    return;
                }
                break;
            }
            // QuestDefinition here is the entity-framework model type. The same type also fills
            // RawActiveQuest in case 6, but the two go to separate properties.
            case 3:
            {
                QuestDefinition value = ReadValue<QuestDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawLastFinishedQuest = value;
                    return;
                }
                break;
            }
            case 4:
            {
                global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.LastFinishedQuest = value;
                    return;
                }
                break;
            }
            case 5:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.ActiveQuestId = value;
                    return;
                }
                break;
            }
            case 6:
            {
                QuestDefinition value = ReadValue<QuestDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawActiveQuest = value;
                    return;
                }
                break;
            }
            case 7:
            {
                global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.ActiveQuest = value;
                    return;
                }
                break;
            }
            // Group is a short value type, so it is assigned as read.
            case 8:
            {
                short value = ReadValue<short>(ref reader, options);
                target.Group = value;
                return;
            }
            case 9:
            {
                bool value = ReadValue<bool>(ref reader, options);
                target.ClientActionPerformed = value;
                return;
            }
            // Unknown or collection indices throw ArgumentOutOfRangeException with the index.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <summary>
    /// Only position 1 is a collection. Any other index throws.
    /// </summary>
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CharacterQuestState target, JsonSerializerOptions options)
    {
        switch (index)
        {
            // The existing RawRequirementStates collection is used in place, and an item is added
            // only if non-null and not already contained.
            case 1:
            {
                QuestMonsterKillRequirementState item = ReadValue<QuestMonsterKillRequirementState>(ref reader, options);
                if (item is not null)
                {
                    ICollection<QuestMonsterKillRequirementState> items = target.RawRequirementStates;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            // Reached for every index except 1, including all scalar positions.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
