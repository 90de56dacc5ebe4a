using RENVOLOR.DataModel;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Describes a single experience (or Master Level experience) reward that
    /// is about to be granted to a player who just defeated an object.
    /// </summary>
    /// <param name="killedObject">The defeated game object.</param>
    /// <param name="isMasterExperience">
    /// <see langword="true"/> if the reward modifies the Master Level experience
    /// bar, <see langword="false"/> if it modifies the regular character
    /// experience bar.
    /// </param>
    /// <param name="experience">
    /// The currently configured experience amount. Plugins may modify this
    /// value, e.g. to implement an event multiplier.
    /// </param>
    public sealed class ExperienceCalculationArgs
    {
        /// <summary>
        /// Nothing is checked; the object and any experience value, zero or negative included, are
        /// kept as given.
        /// </summary>
        public ExperienceCalculationArgs(IAttackable killedObject, bool isMasterExperience, double experience)
        {
            KilledObject = killedObject;
            IsMasterExperience = isMasterExperience;
            // Experience is the only mutable value: a multiplier of 2 turns 150 into 300.
            Experience = experience;
        }

        /// <summary>The defeated game object.</summary>
        public IAttackable KilledObject { get; }

        /// <summary><see langword="true"/> for a Master Level experience reward,
        /// <see langword="false"/> for a regular character experience reward.</summary>
        public bool IsMasterExperience { get; }

        /// <summary>The configured experience amount. May be modified by a plugin.</summary>
        public double Experience { get; set; }
    }
}
