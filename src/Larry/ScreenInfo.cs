/*
 * Registry of one screen's named content. Awake binds to the ScreenSystem from SystemManager and
 * turns the inspector lists of positions, walkmaps, tintmaps, bounds, enter actions and character
 * hotspots into dictionaries keyed by name, which the getters then look up. OnEnable makes this
 * the system's current screen info, and OnDestroy clears that only while it still points at this
 * object, so a screen that has already taken over is left in place. The ScreenSystem must be
 * available before this component wakes.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections.Generic;
using UnityEngine;
using DictionaryPositionEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Larry.ScreenPosition>;
using DictionaryWalkmapEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Larry.WalkmapComponent>;
using DictionaryTintmapEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Larry.TintmapData>;
using DictionaryBoundsEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Larry.ScreenBoundsComponent>;
using DictionaryEnterActionEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Actions.CBBaseAction>;
using DictionaryCharacterHotspotEntry = System.Collections.Generic.Dictionary<string, ZalveTec.Larry.HotspotComponent>;
using ZalveTec.Larry;

namespace ZalveTec.Larry
{
  public class ScreenInfo : MonoBehaviour, CBComponent<ScreenSystem>
  {
    [SerializeField] private CBBaseAction screenMenuEnterAction = default;
    [SerializeField] private List<ScreenInfoPositionListEntry> screenPositionList = new List<ScreenInfoPositionListEntry>();
    [SerializeField] private List<ScreenInfoWalkmapListEntry> screenWalkmapList = new List<ScreenInfoWalkmapListEntry>();
    [SerializeField] private List<ScreenInfoTintmapListEntry> screenTintmapList = new List<ScreenInfoTintmapListEntry>();
    [SerializeField] private List<ScreenInfoBoundsListEntry> screenBoundsList = new List<ScreenInfoBoundsListEntry>();
    [SerializeField] private List<ScreenInfoEnterActionListEntry> screenEnterActionList = new List<ScreenInfoEnterActionListEntry>();
    /// <summary>
    /// Character hotspots are keyed by the referenced character's key id rather than by a typed
    /// name.
    /// </summary>
    [SerializeField][ReorderableList(true, "character.KeyId")] private ScreenInfoCharacterHotspotList characterHotspotList = new ScreenInfoCharacterHotspotList();

    /// <summary>
    /// These dictionaries stay null until Awake fills them, so the getters must not be called
    /// before this object has woken.
    /// </summary>
    private DictionaryPositionEntry positionEntries = null;
    private DictionaryWalkmapEntry walkmapEntries = null;
    private DictionaryTintmapEntry tintmapEntries = null;
    private DictionaryBoundsEntry boundsEntries = null;
    private DictionaryEnterActionEntry enterActionEntries = null;
    private DictionaryCharacterHotspotEntry characterHotspotEntries = null;

    private ScreenSystem screenSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      this.screenSystem = screenSystem;
    }

    private void Awake()
    {
      // Awake runs before OnEnable on the same object, so screenSystem is already set when
      // OnEnable uses it.
      RegisterSystem(SystemManager.GetSystem<ScreenSystem>());

      setupPositionEntries();
      setupWalkmapEntries();
      setupTintmapEntries();
      setupBoundsEntries();
      setupEnterActionEntries();
      setupCharacterHotspotEntries();
    }

    private void OnEnable()
    {
      // Each enable, including after a disable, makes this the current screen info and replaces
      // whatever was set before.
      screenSystem.SetCurrentScreenInfo(this);
    }

    private void OnDestroy()
    {
      // Skips clearing when another ScreenInfo has already become current, for example when a new
      // screen is enabled before this one is destroyed.
      if (screenSystem.GetCurrentScreenInfo() == this)
      {
        screenSystem.SetCurrentScreenInfo(null);
      }
    }

    private void setupPositionEntries()
    {
      positionEntries = new DictionaryPositionEntry();
      // Dictionary.Add throws on a repeated or null name, so names must be unique within each
      // list, and one bad entry stops the lists set up after it in Awake.
      for (int i = 0, l = screenPositionList.Count; i < l; i++)
      {
        positionEntries.Add(screenPositionList[i].PositionName, screenPositionList[i].Position);
      }
    }

    private void setupWalkmapEntries()
    {
      walkmapEntries = new DictionaryWalkmapEntry();
      for (int i = 0, l = screenWalkmapList.Count; i < l; i++)
      {
        walkmapEntries.Add(screenWalkmapList[i].WalkmapName, screenWalkmapList[i].Walkmap);
      }
    }

    private void setupTintmapEntries()
    {
      tintmapEntries = new DictionaryTintmapEntry();
      for (int i = 0, l = screenTintmapList.Count; i < l; i++)
      {
        tintmapEntries.Add(screenTintmapList[i].TintmapName, screenTintmapList[i].Tintmap);
      }
    }

    private void setupBoundsEntries()
    {
      boundsEntries = new DictionaryBoundsEntry();
      for (int i = 0, l = screenBoundsList.Count; i < l; i++)
      {
        boundsEntries.Add(screenBoundsList[i].BoundsName, screenBoundsList[i].Bounds);
      }
    }

    private void setupEnterActionEntries()
    {
      enterActionEntries = new DictionaryEnterActionEntry();
      for (int i = 0, l = screenEnterActionList.Count; i < l; i++)
      {
        enterActionEntries.Add(screenEnterActionList[i].ActionName, screenEnterActionList[i].LinkedAction);
      }
    }

    private void setupCharacterHotspotEntries()
    {
      characterHotspotEntries = new DictionaryCharacterHotspotEntry();
      for (int i = 0, l = characterHotspotList.Count; i < l; i++)
      {
        // Two rows for the same character share a key id and make Add throw here.
        characterHotspotEntries.Add(characterHotspotList[i].CharacterID, characterHotspotList[i].Hotspot);
      }
    }

    public ScreenPosition GetPosition(string positionId)
    {
      // The indexer throws KeyNotFoundException for an unknown name; only GetCharacterHotspot
      // returns null instead of throwing.
      return positionEntries[positionId];
    }

    public WalkmapComponent GetWalkmap(string walkmapId)
    {
      return walkmapEntries[walkmapId];
    }

    public TintmapData GetTintmap(string tintmapId)
    {
      return tintmapEntries[tintmapId];
    }

    public ScreenBoundsComponent GetBounds(string boundId)
    {
      return boundsEntries[boundId];
    }

    public CBBaseAction GetMenuEnterAction()
    {
      // A single action set in the inspector, not keyed by name, returned as is and null if none
      // was assigned.
      return screenMenuEnterAction;
    }

    public CBBaseAction GetEnterAction(string enterActionId)
    {
      return enterActionEntries[enterActionId];
    }

    public HotspotComponent GetCharacterHotspot(CBDatabaseRef characterRef)
    {
      HotspotComponent foundComponent;
      // A character without a row gets null, so callers must handle the missing-hotspot case.
      if (!characterHotspotEntries.TryGetValue(characterRef.KeyId, out foundComponent))
      {
        foundComponent = null;
      }
      return foundComponent;
    }
  }
}
