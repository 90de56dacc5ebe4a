/*
 * Translates legacy server values into this model's values, and reads and writes plug-in settings
 * stored on a game configuration. Two lookup tables map ancient bonus offsets and character class
 * numbers. The generic helpers find a plug-in configuration by its type id: one reads its
 * settings, the other creates the configuration if needed and then stores the settings.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.ServerImporter;

public static partial class LegacyServerImportEngine
{
    /// <summary>
    /// Ordinal matching means only these exact strings resolve, so "+12" gives 22, while "+16" or "
    /// +12" has no entry.
    /// </summary>
    private static readonly Dictionary<string, byte> AncientBonusOffsetToTemplateDiscriminator = new(StringComparer.Ordinal)
    {
        ["+10"] = 3,
        ["+11"] = 4,
        ["+12"] = 22,
        ["+13"] = 23,
        ["+14"] = 49,
        ["+15"] = 50,
    };

    /// <summary>
    /// Each value equals its key, so 50 maps to 0x32. The table therefore acts as a whitelist: an
    /// unlisted number such as 49 has no entry.
    /// </summary>
    private static readonly Dictionary<byte, byte> LegacyCharacterClassNumberToRenvolor = 
        new()
        {
            [0] = 0x00,
            [1] = 0x01,
            [2] = 0x02,
            [16] = 0x10,
            [17] = 0x11,
            [18] = 0x12,
            [32] = 0x20,
            [33] = 0x21,
            [34] = 0x22,
            [48] = 0x30,
            [50] = 0x32,
            [64] = 0x40,
            [66] = 0x42,
            [80] = 0x50,
            [81] = 0x51,
            [82] = 0x52,
            [96] = 0x60,
            [98] = 0x62,
        };

    /// <summary>
    /// Null covers three cases that callers cannot tell apart: no matching configuration, blank
    /// custom configuration, or a failed deserialization.
    /// </summary>
    private static T? GetPlugInSettings<T>(GameConfiguration config, Guid typeId)
    where T : class
    {
        var pluginConfiguration = config.PlugInConfigurations.FirstOrDefault(x => x.TypeId == typeId);
        if (string.IsNullOrWhiteSpace(pluginConfiguration?.CustomConfiguration))
        {
            return null;
        }

        try
        {
            return pluginConfiguration.GetConfiguration<T>();
        }
        catch
        {
            return null;
        }
    }

    private static void ApplyPlugInSettings<T>(IContext dao, GameConfiguration config, Guid typeId, T settings, bool activate)
    {
        // With duplicate type ids, only the first match is read or updated.
        var pluginConfiguration = config.PlugInConfigurations.FirstOrDefault(x => x.TypeId == typeId);
        if (pluginConfiguration is null)
        {
            pluginConfiguration = dao.CreateNew<PlugInConfiguration>();
            pluginConfiguration.TypeId = typeId;
            config.PlugInConfigurations.Add(pluginConfiguration);
        }

        pluginConfiguration.SetConfiguration<T>(settings);
        // When activate is false, IsActive keeps its current value rather than being cleared.
        if (activate)
        {
            pluginConfiguration.IsActive = true;
        }
    }
}
