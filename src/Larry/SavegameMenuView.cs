/*
 * Drives a menu of savegame slot buttons. Slot ids run from 1 to the button count, and -1 means no
 * slot is selected; the shared selectedSavegameValue holds this id. Awake builds one callback per
 * button, OnEnable attaches them, and onSlotButtonSubmitted moves the save, load and delete
 * listeners from the old slot to the new one. Slot contents are reread after a short delay at
 * Start, after each finished save and on each language change, and both Show and Hide clear the
 * selection.
 */
using System.Collections;
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Variables;
using UnityEngine;
using UnityEngine.Events;
namespace ZalveTec.Larry
{
  public class SavegameMenuView : AMenuControllerView, CBComponent<SavegameSystem>, CBComponent<LocalisationSystem>
  {
    [System.Serializable]
    public class ButtonList : ReorderableList<SavegameSlotButton> { }

#pragma warning disable 0649
    [Header("Buttons")]
    [SerializeField, ReorderableList(true)]
    private ButtonList slotButtons;
    [Header("Values & Expressions")]
    [SerializeField] private CBBoolExpressionLink saveButtonExpression;
    [SerializeField] private CBBoolExpressionLink loadButtonExpression;
    [SerializeField] private CBBoolExpressionLink isGameRunningExpression;
    [SerializeField] private CBIntVariableLink selectedSavegameValue;
#pragma warning restore 0649

    private UnityAction[] slotButtonActions;

    /// <summary>
    /// These fields are static, so all instances share them; Awake asks SystemManager only when no
    /// system has been registered yet.
    /// </summary>
    private static SavegameSystem savegameSystem;
    private static LocalisationSystem localisationSystem;

    public void RegisterSystem(SavegameSystem System)
    {
      savegameSystem = System;
    }
    public void RegisterSystem(LocalisationSystem System)
    {
      localisationSystem = System;
    }

    private void Awake()
    {
      if (savegameSystem == null) { RegisterSystem(SystemManager.GetSystem<SavegameSystem>()); }
      if (localisationSystem == null) { RegisterSystem(SystemManager.GetSystem<LocalisationSystem>()); }

      // The callbacks are cached so that OnDisable and OnDestroy pass the same delegate to
      // RemoveListener, because a new lambda would not match the attached one.
      slotButtonActions = new UnityAction[slotButtons.Count];
      int nCount = slotButtons.Count;
      for (int nI = 0; nI < nCount; nI++)
      {
        // The id is copied into a loop-local variable so each lambda captures its own value; the
        // button at index 0 gets id 1.
        int buttonId = nI + 1;
        slotButtonActions[nI] = () => onSlotButtonSubmitted(buttonId);
      }
    }

    private IEnumerator Start()
    {
      // Waits 0.1 seconds before the first fill of the slots.
      yield return new WaitForSeconds(0.1f);
      updateSavegameSlots();
    }

    private void OnEnable()
    {
      // Unity runs Awake before OnEnable, so the systems are already set here.
      savegameSystem.SavegameFinishedSavingEvent += onSavegameFinishedSaving;
      localisationSystem.TextLanguageChangedEvent += onTextLanguageChangedEvent;
      int nCount = slotButtons.Count;
      for (int nI = 0; nI < nCount; nI++)
      {
        slotButtons[nI].OnSelectEvent.AddListener(slotButtonActions[nI]);
      }
    }

    private void OnDisable()
    {
      savegameSystem.SavegameFinishedSavingEvent -= onSavegameFinishedSaving;
      localisationSystem.TextLanguageChangedEvent -= onTextLanguageChangedEvent;
      int nCount = slotButtons.Count;
      for (int nI = 0; nI < nCount; nI++)
      {
        slotButtons[nI].OnSelectEvent.RemoveListener(slotButtonActions[nI]);
      }
    }

    private void OnDestroy()
    {
      // Repeats the unsubscription in OnDisable; removing a handler that is not attached has no
      // effect.
      savegameSystem.SavegameFinishedSavingEvent -= onSavegameFinishedSaving;
      localisationSystem.TextLanguageChangedEvent -= onTextLanguageChangedEvent;
      int nCount = slotButtons.Count;
      for (int nI = 0; nI < nCount; nI++)
      {
        slotButtons[nI].OnSelectEvent.RemoveListener(slotButtonActions[nI]);
      }
    }

    private void updateSavegameSlots()
    {
      int nCount = slotButtons.Count;
      for (int nI = 0; nI < nCount; nI++)
      {
        int slotId = nI + 1;
        // Each slot is cleared first, so a slot with no savegame shows as empty rather than
        // keeping old data.
        slotButtons[nI].ClearMetaData();
        if (savegameSystem.SavegameExists(slotId))
        {
          LarrySavegameMetaData metaData = new LarrySavegameMetaData();
          savegameSystem.GetMetaData(slotId, metaData);
          // A null or empty location becomes an empty key id before the localised text is looked
          // up.
          CBDatabaseRef locationReference = new CBDatabaseRef
          {
            KeyId = !string.IsNullOrEmpty(metaData.location) ? metaData.location : string.Empty
          };
          slotButtons[nI].SetMetaData(
            LarrySavegameMetaDataCreator.LoadSpriteFromMetaData(metaData),
            localisationSystem.GetText(locationReference),
            LarrySavegameMetaDataCreator.GetLocalisedDateTimeString(metaData),
            metaData.score);
        }
      }
    }

    private void updateSavegameControls()
    {
      int selectedSavegame = selectedSavegameValue.GetValue();
      // On the selected slot only, the two expressions decide whether the save and load buttons
      // show, and the delete button is always hidden.
      if (selectedSavegame > -1)
      {
        SavegameSlotButton savegameSlotButton = slotButtons[selectedSavegame - 1];
        savegameSlotButton.SaveButton.gameObject.SetActive(saveButtonExpression.GetValue());
        savegameSlotButton.LoadButton.gameObject.SetActive(loadButtonExpression.GetValue());
        savegameSlotButton.DeleteButton.gameObject.SetActive(false);
      }
    }

    private void onSaveButtonSubmitted()
    {
      controller.SaveGame();
    }

    private void onLoadButtonSubmitted()
    {
      // While a game is running, load opens a confirmation overlay instead of loading at once.
      if (isGameRunningExpression.GetValue())
      {
        controller.OpenOverlay(MenuController.Menus.ReallyWantToLoadMenu);
      }
      else
      {
        controller.LoadGame();
      }
    }

    private void onDeleteButtonSubmitted()
    {
    }

    private void onSlotButtonSubmitted(int slotButtonId)
    {
      int selectedSavegame = selectedSavegameValue.GetValue();
      // Pressing the selected slot again deselects it: with slot 2 selected, pressing 2 sets the
      // target to -1.
      if (selectedSavegame == slotButtonId)
      {
        slotButtonId = -1;
      }
      // deselect old slot
      if (selectedSavegame > -1)
      {
        // The old slot's listeners are removed before the new slot's are added, so only the
        // selected slot's buttons respond.
        SavegameSlotButton oldSavegameSlotButton = slotButtons[selectedSavegame - 1];
        oldSavegameSlotButton.Deselect();
        oldSavegameSlotButton.SaveButton.onClick.RemoveListener(onSaveButtonSubmitted);
        oldSavegameSlotButton.LoadButton.onClick.RemoveListener(onLoadButtonSubmitted);
        oldSavegameSlotButton.DeleteButton.onClick.RemoveListener(onDeleteButtonSubmitted);
      }
      // select new slot
      if (slotButtonId > -1)
      {
        SavegameSlotButton newSavegameSlotButton = slotButtons[slotButtonId - 1];
        newSavegameSlotButton.Select();
        newSavegameSlotButton.SaveButton.onClick.AddListener(onSaveButtonSubmitted);
        newSavegameSlotButton.LoadButton.onClick.AddListener(onLoadButtonSubmitted);
        newSavegameSlotButton.DeleteButton.onClick.AddListener(onDeleteButtonSubmitted);
      }
      // set current savegame id
      selectedSavegameValue.SetValue(slotButtonId);
      // update savegame controls
      updateSavegameControls();
    }

    private void onSavegameFinishedSaving()
    {
      // By the toggle rule, passing the current id back clears the selection, so selected 3
      // becomes -1 before the slots are reread.
      onSlotButtonSubmitted(selectedSavegameValue.GetValue());
      updateSavegameSlots();
    }

    private void onTextLanguageChangedEvent(CBDatabaseRef languageReference)
    {
      updateSavegameSlots();
    }

    public override IEnumerator Show(float duration)
    {
      // Clears any selection; if none is selected, it only writes -1.
      onSlotButtonSubmitted(-1);
      return base.Show(duration);
    }

    public override IEnumerator Hide(float duration)
    {
      onSlotButtonSubmitted(-1);
      return base.Hide(duration);
    }
  }
}
