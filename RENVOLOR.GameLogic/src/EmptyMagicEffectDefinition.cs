using System.Collections.Generic;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic
{
    /// <summary>A magic effect definition which starts without any power-up definitions.</summary>
    internal sealed class EmptyMagicEffectDefinition : MagicEffectDefinition
    {
        public EmptyMagicEffectDefinition()
        {
            // Starts with zero capacity, but callers can still add definitions to this list.
            PowerUpDefinitions = new List<PowerUpDefinition>(0);
        }
    }
}
