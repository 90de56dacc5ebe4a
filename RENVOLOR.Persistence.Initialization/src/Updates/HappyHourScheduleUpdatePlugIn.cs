using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Update for the <see cref="HappyHourPlugIn"/>: 8 hours a day (at 02:00, 08:00, 14:00 and 20:00)
/// with a <see cref="HappyHourConfiguration.ItemDropBonusPercent">15 % item drop bonus</see>.
/// Games that still use the old schedule (0:05, 6:05, 12:05 and 18:05 for one hour each) are
/// adjusted to the new defaults whereas custom schedules are left untouched.
/// </summary>
[PlugIn]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
[Guid("C6D14E82-5B3A-4F07-9E61-A28F7B0D3C95")]
public class HappyHourScheduleUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Happy Hour: 8 hours a day with more item drops";
    internal const string PlugInDescription = "Happy Hour 2 hours at 02:00, 08:00, 14:00 and 20:00 with 15 % more item drops, unless the host changed the schedule.";

    /// <summary>
    /// The old schedule, which this update replaces if the game still had it.
    /// </summary>
    private static readonly TimeOnly[] OldTimetable =
    [
        new TimeOnly(0, 5),
        new TimeOnly(6, 5),
        new TimeOnly(12, 5),
        new TimeOnly(18, 5)
    ];

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 20, 18, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // The plug-in configuration is matched by the GUID of the plug-in type.
        var plugIn = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(c => c.TypeId == typeof(HappyHourPlugIn).GUID);

        // If the Happy Hour plug-in is removed from a game, this update shouldn't put it back.
        if (plugIn is null ||
            string.IsNullOrWhiteSpace(plugIn.CustomConfiguration))
        {
            return ValueTask.CompletedTask;
        }

        HappyHourConfiguration? configuration;

        try
        {
            // References are stripped before deserialization; the original text is restored afterwards.
            var json = plugIn.CustomConfiguration;

            // The stored text is swapped for its reference-free form only for the read below; if
            // parsing throws, the stored text has not been touched yet.
            plugIn.CustomConfiguration = WithoutReferences(JsonNode.Parse(json))?.ToJsonString();

            try
            {
                configuration = plugIn.GetConfiguration<HappyHourConfiguration>();
            }
            finally
            {
                // This runs even when deserialization throws, so a game whose schedule doesn't
                // match keeps its text exactly as before.
                plugIn.CustomConfiguration = json;
            }
        }
        catch (JsonException)
        {
            // Unparsable configurations are left alone.
            return ValueTask.CompletedTask;
        }

        // Only the old default schedule gets updated. Anything else is preserved.
        if (configuration is not null &&
            configuration.TaskDuration == TimeSpan.FromHours(1) &&
            configuration.Timetable
                .OrderBy(t => t)
                .SequenceEqual(OldTimetable))
        {
            // The timetable was sorted before the comparison, so a stored order such as 18:05,
            // 0:05, 12:05, 6:05 still counts as the old schedule.
            var defaultConfiguration = HappyHourConfiguration.Default;

            // Only schedule, duration and drop bonus take the defaults; any other settings of the
            // existing configuration are kept.
            configuration.Timetable = defaultConfiguration.Timetable;
            configuration.TaskDuration = defaultConfiguration.TaskDuration;
            configuration.ItemDropBonusPercent = defaultConfiguration.ItemDropBonusPercent;

            // It is written back only on a match, so custom schedules keep their stored text.
            plugIn.SetConfiguration(configuration);
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Returns a copy of the JSON tree without the `$id`/`$ref` reference properties and with
    /// `$values` collection wrappers replaced by their arrays.
    /// </summary>
    private static JsonNode? WithoutReferences(JsonNode? node) =>

        node switch
        {
            JsonObject obj when obj["$values"] is JsonArray wrappedCollection
                => WithoutReferences(wrappedCollection),
            JsonObject obj
                => new JsonObject(obj
                    .Where(p => p.Key is not ("$id" or "$ref"))
                    .Select(p => new KeyValuePair<string, JsonNode?>(p.Key, WithoutReferences(p.Value)))),
            JsonArray arr
                => new JsonArray(arr.Select(WithoutReferences).ToArray()),
            _
                => node?.DeepClone()
        };
}
