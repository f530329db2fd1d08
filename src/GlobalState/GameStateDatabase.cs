/*
 * Database of game state entries, whose refs are compared by KeyId.
 */
using ZalveTec.Databases;

namespace ZalveTec.GlobalState {
    [CBDatabasePath("GlobalState", "GameStateDatabase")]
    [CBDatabaseMenuEntry("GameState")]
    public class GameStateDatabase : CBDatabase<GameStateDatabaseEntry> {
    }

    public class GameStateDatabaseEntry : DatabaseEntry {

    }
}
