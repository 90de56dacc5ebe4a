using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Settings for periodic progress saving; the interval defaults to one minute when left unset.
    /// </summary>
    public class PeriodicSaveProgressPlugInConfiguration
    {
        /// <summary>
        /// Gets or sets the interval of the save progress for the Game Server.
        /// </summary>
        [Display(ResourceType = typeof(PlugInResources), Name = nameof(PlugInResources.PeriodicSaveProgressPlugInConfiguration_Interval_Name))]
        public TimeSpan Interval { get; set; } = TimeSpan.FromMinutes(1L);
    }

}
