/*
 * Sums player figures over game servers only: the online count takes every game server that is not
 * offline, while capacity counts only started ones.
 */
using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services
{
    public static class ServerStatistics
    {
        public static int GetOnlinePlayerCount(IEnumerable<IManageableServer> servers)
        {
            return servers
                .Where(s => s.Type == ServerType.Game && s.ServerState != ServerState.Offline)
                .Sum(s => s.CurrentConnections);
        }

        public static int? GetPlayerCapacity(IEnumerable<IManageableServer> servers)
        {
            long capacity = 0;
            foreach (IManageableServer server in servers.Where(
                s => s.Type == ServerType.Game && s.ServerState == ServerState.Started))
            {
                // A server reporting int.MaxValue counts as unlimited, so the total capacity is
                // unknown and null is returned.
                if (server.MaximumConnections == int.MaxValue)
                    return null;
                capacity += server.MaximumConnections;
            }
            // Summing in a long avoids int overflow, and the result is clamped to int.MaxValue.
            return (int)Math.Min(capacity, int.MaxValue);
        }
    }
}
