// Stand-in for the Steamworks callback structs of the user stats (plain: the result the game reads).
namespace Steamworks
{
    /// <summary>Sent after SteamUserStats.RequestCurrentStats, on the next frame.</summary>
    public struct UserStatsReceived_t
    {
        public EResult m_eResult;
    }

    /// <summary>Sent after SteamUserStats.StoreStats, on the next frame.</summary>
    public struct UserStatsStored_t
    {
        public EResult m_eResult;
    }
}
