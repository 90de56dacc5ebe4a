using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Version075;
using RENVOLOR.PlugIns;

using Microsoft.Extensions.Logging.Abstractions;

using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Plug-in update that applies the server-side data corrections to the <see cref="Version075"/> data.
/// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Name),
             Description = nameof(PlugInResources.AuditDataFixesUpdatePlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    [System.Runtime.InteropServices.Guid("9A2C4E61-3B5D-4F70-8E1A-2C6D9B0E4F37")]
    public class AuditDataFixesUpdatePlugIn075 : AuditDataFixesUpdatePlugInBase
    {
    /// <inheritdoc />
        public override string Name => PlugInResources.AuditDataFixesUpdatePlugIn_Name;

    /// <inheritdoc />
        public override string Description => PlugInResources.AuditDataFixesUpdatePlugIn_Description;

    /// <inheritdoc />
        public override string DataInitializationKey => Version075.DataInitialization.Id;
    }
