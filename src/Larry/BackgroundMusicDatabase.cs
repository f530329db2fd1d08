/*
 * Declares the database of background music entries, filed under Audio/BackgroundMusic.
 */
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBDatabasePath("Audio", "BackgroundMusic"), CBDatabaseMenuEntry("Audio/BackgroundMusic")]
    public class BackgroundMusicDatabase : CBDatabase<BackgroundMusicDatabaseEntry> { }
}
