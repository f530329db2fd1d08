/*
 * Lists the interface screens, the apps that can raise notifications, and the contexts a play mode
 * can start from, the last with DisplayAs labels.
 */
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Services;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  public enum InterfaceEnum
  {
    None,
    Inventory,
    Timber,
    Unter,
    Dialogue,
    Home,
    Instacrap
  }

  public enum NotificationsAppEnum
  {
    /// <summary>
    /// Uses Undefined as its empty value, where InterfaceEnum uses None.
    /// </summary>
    Undefined,
    Unter,
    Inventory,
    Timber,
    QuestLog,
    Instacrap
  }

  public enum InstacrapPlaymodeEnum
  {
    [DisplayAs("from Story")]
    PlayFromStory,
    [DisplayAs("from Game")]
    PlayFromGame,
    [DisplayAs("from Menu")]
    PlayFromMenu
  }
}
