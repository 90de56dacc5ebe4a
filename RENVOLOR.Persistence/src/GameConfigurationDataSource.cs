/*
 * Data source for the game configuration model. It gives the base class the shared
 * GameConfigurationHelper.Enumerables map, which pairs each type with a function returning an
 * enumerable for that type from a configuration.
 */
using RENVOLOR.DataModel;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using GameConfigurationModel = RENVOLOR.DataModel.Configuration.GameConfiguration;

namespace RENVOLOR.Persistence;

public sealed class GameConfigurationDataSource : 
	DataSourceBase<GameConfigurationModel>
{
	public GameConfigurationDataSource(ILogger<GameConfigurationDataSource> logger, IPersistenceContextProvider persistenceContextProvider) : base(logger, persistenceContextProvider)
	{
	}

	protected override IReadOnlyDictionary<Type, Func<GameConfigurationModel, IEnumerable>> TypeToEnumerables =>  GameConfigurationHelper.Enumerables;
}
