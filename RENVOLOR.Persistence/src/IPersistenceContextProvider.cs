/*
 * Hands out new persistence contexts of several kinds and exposes the repository provider. The
 * overloads differ in whether a GameConfiguration is passed. The typed context takes the type
 * being edited and, by default, turns caching off and passes no configuration.
 */
using System;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Persistence;

public interface IPersistenceContextProvider
{
    IRepositoryProvider RepositoryProvider { get; }
    IContext CreateNewContext();
    IContext CreateNewContext(GameConfiguration gameConfiguration);
    IConfigurationContext CreateNewConfigurationContext();
    IContext CreateNewTradeContext();
    IPlayerContext CreateNewPlayerContext(GameConfiguration gameConfiguration);
    IFriendServerContext CreateNewFriendServerContext();
    IGuildServerContext CreateNewGuildContext();
    IContext CreateNewTypedContext(Type editType, bool useCache = false, GameConfiguration? gameConfiguration = null);
}
