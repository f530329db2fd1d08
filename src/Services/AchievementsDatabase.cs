/*
 * Database of achievement entries, listed in the editor under Services/Achievements.
 */
using ZalveTec.Databases;

namespace ZalveTec.Services
{
    [CBDatabaseMenuEntry("Services/Achievements")]
    [CBDatabasePath("Services", "Achievements", "AchievementsDatabase")]
    public class AchievementsDatabase : CBDatabase<AchievementsDatabaseEntry>
    {
    }
}
