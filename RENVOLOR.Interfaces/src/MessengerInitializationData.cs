using System.Collections.Immutable;

namespace RENVOLOR.Interfaces;

#if !GAMEDATA_CODEGEN && !NET48
public record MessengerInitializationData(
    string PlayerName,
    IImmutableList<string> Friends,
    IImmutableList<string> OpenFriendRequests);
#endif
