/*
 * Keeps the characters of the current screen as live CharacterComponent objects, indexed by
 * database key. Their persistent state (screen, position, alignment, outfit and main character)
 * lives in the two savegame entries. Many public setters write to the savegame entry first and
 * then forward to the live component if one exists, so a character that is not spawned still picks
 * up the saved outfit and position when tryCreateCharacter builds it. Entering a screen rebuilds
 * the live set from the characters saved on that screen, and LateUpdate copies live positions back
 * into the save each frame. Ground areas are tracked per character to pick its ground type,
 * falling back to defaultGroundType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.AI;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class CharacterSystem : CBSystem
    {
        public delegate void CharacterScreenChangedDelegate(CBDatabaseRef characterRef, CBDatabaseRef screenRef);

        public delegate void CurrentCharacterChangedDelegate(CBDatabaseRef characterRef, CharacterComponent character);

        /// <summary>
        /// Left at its default value and handed out by GetCharacterBounds when there is no live
        /// character.
        /// </summary>
        private static Bounds emptyBounds;

        [Header("System dependencies")]
        [SerializeField]
        private ScreenSystem screenSystem;
        [SerializeField]
        private VoiceOverSystem voiceOverSystem;
        [SerializeField]
        private LocalisationSystem localisationSystem;

        [Header("Savegame Entries")]
        [SerializeField]
        private CharacterSystemSavegameEntry systemData;
        [SerializeField]
        private CharacterSavegameEntry characterData;

        [Header("References")]
        [SerializeField]
        private CharacterComponent characterPrefab;

        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(GroundTypesDatabase))]
        private CBDatabaseRef defaultGroundType;

        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private CharacterComponent currentCharacter;

        /// <summary>
        /// Live characters on the current screen, keyed by KeyId. tryCreateCharacter,
        /// tryDestroyCharacter and onScreenEnteredEvent keep it in step with
        /// activeCharacterReferences.
        /// </summary>
        private Dictionary<string, CharacterComponent> activeCharacterDict = new Dictionary<string, CharacterComponent>();
        /// <summary>
        /// Per character, the ground areas in the order they were entered. It may still hold areas
        /// already left, which removeGroundComponent pops once they reach the top; the dictionary
        /// is created lazily.
        /// </summary>
        private Dictionary<string, Stack<CharacterGroundAreaComponent>> activeCharacterGroundComponentHistory;
        /// <summary>
        /// Per character, the ground areas currently occupied, with no duplicates; the stack's top
        /// only counts while it is still in this list.
        /// </summary>
        private Dictionary<string, List<CharacterGroundAreaComponent>> activeCharacterGroundComponentList;
        /// <summary>
        /// Same characters as activeCharacterDict, kept as references so LateUpdate and
        /// GetActiveCharacters can walk them.
        /// </summary>
        private List<CBDatabaseRef> activeCharacterReferences = new List<CBDatabaseRef>();

        /// <summary>
        /// Raised only from setCharacterToScene, after the save and the live objects have been
        /// updated for that character.
        /// </summary>
        public event CharacterScreenChangedDelegate CharacterScreenChangedEvent;

        /// <summary>
        /// Raised by SetMainCharacter, by onScreenEnteredEvent, and by setCharacterToScene when the
        /// main character's live object changes; either argument may be null.
        /// </summary>
        public event CurrentCharacterChangedDelegate CurrentCharacterChangedEvent;

        public CharacterComponent CurrentCharacter
        {
            get { return currentCharacter; }
        }

        /// <summary>
        /// Returns the existing live character for the key, so calling it twice never makes a
        /// second instance. Otherwise it spawns one from characterPrefab using the saved name,
        /// aligned position (resolved against the current screen's info), outfit and hotspot. A new
        /// character starts on defaultGroundType until a ground area is pushed.
        /// </summary>
        private CharacterComponent tryCreateCharacter(CBDatabaseRef characterRef)
        {
            CharacterComponent character = null;
            if (!activeCharacterDict.TryGetValue(characterRef.KeyId, out character))
            {
                ScreenInfo screenInfo = screenSystem.GetCurrentScreenInfo();
                character = GameObject.Instantiate(characterPrefab);
                character.gameObject.name = characterData.GetInternalName(characterRef.KeyId);
                character.SetAlignedPosition(characterData.GetAlignedPosition(characterRef.KeyId, screenInfo));
                CBDatabaseRef outfitRef = new CBDatabaseRef { KeyId = characterData.GetOutfit(characterRef.KeyId) };
                character.SetOutfit(outfitRef);
                character.SetGroundType(defaultGroundType);
                character.SetHotspot(screenInfo.GetCharacterHotspot(characterRef));

                // update lists
                activeCharacterDict.Add(characterRef.KeyId, character);
                activeCharacterReferences.Add(characterRef);
            }
            return character;
        }

        /// <summary>
        /// Destroys the live character's GameObject and drops it from both lookups. Returns the
        /// destroyed component, or null when the key had no live character.
        /// </summary>
        private CharacterComponent tryDestroyCharacter(CBDatabaseRef characterRef)
        {
            CharacterComponent character = null;
            if (activeCharacterDict.TryGetValue(characterRef.KeyId, out character))
            {
                GameObject.Destroy(character.gameObject);

                // update lists
                activeCharacterDict.Remove(characterRef.KeyId);
                activeCharacterReferences.RemoveAll(t => t.KeyId == characterRef.KeyId);
            }
            return character;
        }

        /// <summary>
        /// Returns null when the character is not spawned on the current screen; the public methods
        /// below use that null to skip the live part of their work.
        /// </summary>
        private CharacterComponent getCharacter(string characterId)
        {
            CharacterComponent character = null;
            activeCharacterDict.TryGetValue(characterId, out character);
            return character;
        }

        public CharacterComponent GetCharacter(CBDatabaseRef characterRef)
        {
            return getCharacter(characterRef.KeyId);
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so it reflects later spawns, destroys and
        /// screen changes.
        /// </summary>
        public List<CBDatabaseRef> GetActiveCharacters()
        {
            return activeCharacterReferences;
        }

        /// <summary>
        /// Subscribes to screen entry and voice-over start and stop, so live characters are rebuilt
        /// on screen entry and receive voice-over audio.
        /// </summary>
        private void OnEnable()
        {
            systemData.RegisterListeners();
            characterData.RegisterListeners();

            screenSystem.ScreenEnterEvent += onScreenEnteredEvent;
            voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStoppedEvent;
        }

        private void OnDisable()
        {
            systemData.DeregisterListeners();
            characterData.DeregisterListeners();

            screenSystem.ScreenEnterEvent -= onScreenEnteredEvent;
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
        }

        /// <summary>
        /// Repeats the OnDisable teardown.
        /// </summary>
        private void OnDestroy()
        {
            systemData.DeregisterListeners();
            characterData.DeregisterListeners();

            screenSystem.ScreenEnterEvent -= onScreenEnteredEvent;
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
        }

        /// <summary>
        /// Writes each live character's current position and alignment back into the savegame entry
        /// every frame, so the save follows walking and turning.
        /// </summary>
        private void LateUpdate()
        {
            // No positions are saved while a menu is open or a screen change is under way.
            if (screenSystem.IsMenuActive() || screenSystem.IsScreenChanging())
            {
                return;
            }

            foreach (CBDatabaseRef characterRef in activeCharacterReferences)
            {
                CharacterComponent character = null;
                if (activeCharacterDict.TryGetValue(characterRef.KeyId, out character))
                {
                    AlignedPosition alignPos = character.GetAlignedPosition();
                    characterData.SetAlignedPosition(characterRef.KeyId, alignPos.position, alignPos.alignment);
                }
            }
        }

        /// <summary>
        /// Stores the main character in the save, then points currentCharacter at its live object.
        /// That object is null if the main character is not on the current screen.
        /// CurrentCharacterChangedEvent is raised even if nothing changed.
        /// </summary>
        public void SetMainCharacter(CBDatabaseRef characterRef)
        {
            systemData.SetMainCharacter(characterRef.KeyId);
            currentCharacter = getCharacter(systemData.GetMainCharacter());
            throwCharacterChangedEvent();
        }

        /// <summary>
        /// Returns null rather than an empty reference when no main character is active.
        /// </summary>
        public CBDatabaseRef GetMainCharacter()
        {
            CBDatabaseRef characterRef = null;
            if (systemData.IsMainCharacterActive())
            {
                characterRef = new CBDatabaseRef();
                characterRef.KeyId = systemData.GetMainCharacter();
            }
            return characterRef;
        }

        public bool IsMainCharacterActive()
        {
            return systemData.IsMainCharacterActive();
        }

        /// <summary>
        /// Looks up the ground-area stack and list for a character, creating them on first use; the
        /// return value is always true.
        /// </summary>
        private bool getCharacterGroundComponentData(CBDatabaseRef characterRef, out Stack<CharacterGroundAreaComponent> history, out List<CharacterGroundAreaComponent> list)
        {
            if (activeCharacterGroundComponentHistory == null)
            {
                activeCharacterGroundComponentHistory = new Dictionary<string, Stack<CharacterGroundAreaComponent>>();
            }
            if (activeCharacterGroundComponentList == null)
            {
                activeCharacterGroundComponentList = new Dictionary<string, List<CharacterGroundAreaComponent>>();
            }

            if (!activeCharacterGroundComponentHistory.TryGetValue(characterRef.KeyId, out history))
            {
                history = new Stack<CharacterGroundAreaComponent>();
                activeCharacterGroundComponentHistory.Add(characterRef.KeyId, history);
            }
            if (!activeCharacterGroundComponentList.TryGetValue(characterRef.KeyId, out list))
            {
                list = new List<CharacterGroundAreaComponent>();
                activeCharacterGroundComponentList.Add(characterRef.KeyId, list);
            }
            return true;
        }

        /// <summary>
        /// Adds the area unless the character is already in it, then returns the area that now
        /// decides the ground type: the most recently entered one still on top. Example: entering A
        /// and then B gives history A,B and returns B; entering B again changes nothing and still
        /// returns B.
        /// </summary>
        private CharacterGroundAreaComponent pushGroundComponent(CBDatabaseRef characterRef, CharacterGroundAreaComponent groundComponent)
        {
            Stack<CharacterGroundAreaComponent> history;
            List<CharacterGroundAreaComponent> list;
            getCharacterGroundComponentData(characterRef, out history, out list);

            if (!list.Contains(groundComponent))
            {
                history.Push(groundComponent);
                list.Add(groundComponent);
            }

            if (history.Count > 0)
            {
                return history.Peek();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the area from the occupied list and pops unoccupied entries off the top,
        /// returning the new top or null. Example: with history A,B, leaving A keeps A buried under
        /// B and returns B; leaving B afterwards pops B and the stale A and returns null.
        /// </summary>
        private CharacterGroundAreaComponent removeGroundComponent(CBDatabaseRef characterRef, CharacterGroundAreaComponent groundComponent)
        {
            Stack<CharacterGroundAreaComponent> history;
            List<CharacterGroundAreaComponent> list;
            getCharacterGroundComponentData(characterRef, out history, out list);

            if (list.Contains(groundComponent))
            {
                list.Remove(groundComponent);
                // Only the top is checked, so an area left while buried stays on the stack until
                // it surfaces; the loop stops at the first entry that is still occupied.
                while (history.Count > 0 && !list.Contains(history.Peek()))
                {
                    history.Pop();
                }
            }

            if (history.Count > 0)
            {
                return history.Peek();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Updates the ground bookkeeping even when the character is not spawned. A live character
        /// then gets the ground type of the top area, or defaultGroundType when no area is left.
        /// </summary>
        public void PushCharacterGroundType(CBDatabaseRef characterRef, CharacterGroundAreaComponent groundComponent)
        {
            groundComponent = pushGroundComponent(characterRef, groundComponent);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                CBDatabaseRef groundType = defaultGroundType;
                if (groundComponent != null)
                {
                    groundType = groundComponent.GroundType;
                }
                character.SetGroundType(groundType);
            }
        }

        /// <summary>
        /// Counterpart of PushCharacterGroundType for leaving an area; when the last area is left,
        /// the live character goes back to defaultGroundType.
        /// </summary>
        public void RemoveCharacterGroundType(CBDatabaseRef characterRef, CharacterGroundAreaComponent groundComponent)
        {
            groundComponent = removeGroundComponent(characterRef, groundComponent);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                CBDatabaseRef groundType = defaultGroundType;
                if (groundComponent != null)
                {
                    groundType = groundComponent.GroundType;
                }
                character.SetGroundType(groundType);
            }
        }

        public void SetCharacterVisibility(CBDatabaseRef characterRef, VisibilityStateEnum visibility)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetVisibility(visibility);
            }
        }

        public void PlayCharacterAnimation(CBDatabaseRef characterRef, CharacterOutfitAnimationReference outfitAnimationReference)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.PlaySpecialAnimation(outfitAnimationReference.Outfit, outfitAnimationReference.Animation);
            }
        }

        public void StopCharacterAnimation(CBDatabaseRef characterRef, CharacterOutfitAnimationReference outfitAnimationReference)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StopSpecialAnimation(outfitAnimationReference.Outfit, outfitAnimationReference.Animation);
            }
        }

        public void StopCharacterAnimationImmediate(CBDatabaseRef characterRef, CharacterOutfitAnimationReference outfitAnimationReference)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StopSpecialAnimationImmediate(outfitAnimationReference.Outfit, outfitAnimationReference.Animation);
            }
        }

        public bool IsCharacterAnimationPlaying(CBDatabaseRef characterRef, CharacterOutfitAnimationReference outfitAnimationReference)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                return character.IsSpecialAnimationPlaying(outfitAnimationReference.Outfit, outfitAnimationReference.Animation);
            }
            return false;
        }

        /// <summary>
        /// The outfit is saved first so a respawned character keeps it; the emotion itself is only
        /// applied to the live character and is not saved.
        /// </summary>
        public void SetCharacterEmotion(CBDatabaseRef characterRef, CharacterOutfitEmotionReference exposeEmotionReferenced)
        {
            characterData.SetOutfit(characterRef.KeyId, exposeEmotionReferenced.Outfit.KeyId);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetOutfit(exposeEmotionReferenced.Outfit);
                character.SetEmotion(exposeEmotionReferenced.Emotion);
            }
        }

        /// <summary>
        /// Changes only the live character; nothing is written to the save.
        /// </summary>
        public void ClearCharacterEmotion(CBDatabaseRef characterRef)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetEmotion(CharacterEmotionReference.emptyRef);
            }
        }

        /// <summary>
        /// As with emotions, only the outfit is saved; the stance transition itself runs on the
        /// live character alone.
        /// </summary>
        public void StartCharacterStanceTransition(CBDatabaseRef characterRef, CharacterOutfitStanceReference stanceRef)
        {
            characterData.SetOutfit(characterRef.KeyId, stanceRef.Outfit.KeyId);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StartStanceTransition(stanceRef.Outfit, stanceRef.Stance);
            }
        }

        public void StopCharacterStanceTransition(CBDatabaseRef characterRef, CharacterOutfitStanceReference stanceRef)
        {
            characterData.SetOutfit(characterRef.KeyId, stanceRef.Outfit.KeyId);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StopStanceTransition(stanceRef.Outfit, stanceRef.Stance);
            }
        }

        public void StopCharacterStanceTransitionImmediate(CBDatabaseRef characterRef, CharacterOutfitStanceReference stanceRef)
        {
            characterData.SetOutfit(characterRef.KeyId, stanceRef.Outfit.KeyId);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StopStanceTransitionImmediate(stanceRef.Outfit, stanceRef.Stance);
            }
        }

        public bool IsCharacterStanceTransitionPlaying(CBDatabaseRef characterRef, CharacterOutfitStanceReference stanceRef)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                return character.IsStanceTransitionPlaying(stanceRef.Outfit, stanceRef.Stance);
            }
            return false;
        }

        /// <summary>
        /// Places the saved main character at the named position of the screen carried by the
        /// screen change info.
        /// </summary>
        public void SetMainCharacterToScene(ScreenChangeInfo screenChangeInfo)
        {
            CBDatabaseRef characterRef = new CBDatabaseRef(systemData.GetMainCharacter());
            setCharacterToScene(characterRef, screenChangeInfo.ScreenRef, screenChangeInfo.PositionName);
        }

        public void SetCharacterToScene(CBDatabaseRef characterRef, CBDatabaseRef screenRef, string positionName)
        {
            setCharacterToScene(characterRef, screenRef, positionName);
        }

        /// <summary>
        /// Always saves the character's new screen and position name. The live objects and both
        /// events are only touched when no screen change is running and the loaded scene is the
        /// current screen; otherwise only the saved values change.
        /// </summary>
        private void setCharacterToScene(CBDatabaseRef characterRef, CBDatabaseRef screenRef, string positionId)
        {
            characterData.SetScreenPosition(characterRef.KeyId, screenRef.KeyId, positionId);

            if (!screenSystem.IsScreenChanging() && screenSystem.IsActiveSceneCurrentScreen())
            {
                CBDatabaseRef currentScreenRef = screenSystem.GetCurrentScreen();

                // A character moved onto the current screen is spawned if needed and snapped to
                // the named position's waypoint; one moved elsewhere loses its live object.
                if (characterData.IsCharacterOnScreen(characterRef.KeyId, currentScreenRef.KeyId))
                {
                    ScreenInfo screenInfo = screenSystem.GetCurrentScreenInfo();
                    ScreenPosition position = screenInfo.GetPosition(positionId);
                    CharacterComponent character = tryCreateCharacter(characterRef);
                    character.SetToWaypoint(position.Waypoint);
                }
                else
                {
                    tryDestroyCharacter(characterRef);
                }

                // If the moved character is the main character, currentCharacter follows its live
                // object, which is null after it leaves the screen. The change event fires only
                // when that object actually differs.
                if (characterRef.KeyId == systemData.GetMainCharacter())
                {
                    CharacterComponent mainCharacter = getCharacter(characterRef.KeyId);
                    if (mainCharacter != currentCharacter)
                    {
                        currentCharacter = mainCharacter;
                        throwCharacterChangedEvent();
                    }
                }

                // propagate change
                throwCharacterScreenChangedEvent(characterRef, screenRef);
            }
        }

        /// <summary>
        /// Saves the waypoint's map position and alignment, then snaps a live character to it; for
        /// a character that is not spawned, only the save changes.
        /// </summary>
        public void SetCharacterToWaypoint(CBDatabaseRef characterRef, Waypoint waypoint)
        {
            characterData.SetAlignedPosition(characterRef.KeyId, waypoint.MapCoordinate.Pos, waypoint.Alignment);

            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetToWaypoint(waypoint);
            }
        }

        /// <summary>
        /// Turns a live character toward a world point. The vector from its position to the point
        /// is converted to an alignment and passed to SetCharacterAlignment, which also saves it.
        /// When the character is not spawned nothing happens, not even a save.
        /// </summary>
        public void AlignCharacterToPoint(CBDatabaseRef characterRef, Vector3 point)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                SetCharacterAlignment(characterRef, (point - character.GetPosition()).GetAlignment());
            }
        }

        /// <summary>
        /// Saves the alignment whether or not the character is spawned, then applies it to the live
        /// one.
        /// </summary>
        public void SetCharacterAlignment(CBDatabaseRef characterRef, AgentAlignmentEnum alignment)
        {
            characterData.SetAlignment(characterRef.KeyId, alignment);

            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetAlignment(alignment);
            }
        }

        /// <summary>
        /// Only affects a live character; the frozen scale is not saved.
        /// </summary>
        public void FreezeScale(CBDatabaseRef characterRef, bool useScalemapValue = true, float customValue = 0.0f)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.FreezeScale(useScalemapValue, customValue);
            }
        }

        public void UnfreezeScale(CBDatabaseRef characterRef)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.UnfreezeScale();
            }
        }

        public void SetParentTransformOfCharacter(CBDatabaseRef characterRef, Transform transform)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetParentTransform(transform);
            }
        }

        public string GetCharacterName(CBDatabaseRef characterRef)
        {
            return characterData.GetCharacterName(characterRef.KeyId);
        }

        public CBDatabaseRef GetCharacterColor(CBDatabaseRef characterRef)
        {
            return new CBDatabaseRef(characterData.GetCharacterColor(characterRef.KeyId));
        }

        public void SetCharacterOutfit(CBDatabaseRef characterRef, CBDatabaseRef outfitRef)
        {
            characterData.SetOutfit(characterRef.KeyId, outfitRef.KeyId);
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SetOutfit(outfitRef);
            }
        }

        public CBDatabaseRef GetInventoryOfCharacter(CBDatabaseRef characterRef)
        {
            return new CBDatabaseRef { KeyId = characterData.GetInventory(characterRef.KeyId) };
        }

        public CBDatabaseRef GetScreenOfCharacter(CBDatabaseRef characterRef)
        {
            return new CBDatabaseRef { KeyId = characterData.GetScreenOfCharacter(characterRef.KeyId) };
        }

        public bool IsCharacterOnScreen(CBDatabaseRef characterRef, CBDatabaseRef screen)
        {
            return characterData.IsCharacterOnScreen(characterRef.KeyId, screen.KeyId);
        }

        /// <summary>
        /// Starts a walk on the live character only; while it moves, LateUpdate keeps writing its
        /// position into the save.
        /// </summary>
        public void SendCharacterToWaypoint(CBDatabaseRef characterRef, Waypoint waypoint)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.SendToWaypoint(waypoint);
            }
        }

        public void StopCharacter(CBDatabaseRef characterRef)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.Stop();
            }
        }

        public bool IsCharacterMoving(CBDatabaseRef characterRef)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                return character.IsMoving();
            }
            return false;
        }

        /// <summary>
        /// Returns false with characterBounds set to emptyBounds when the character is not spawned.
        /// Otherwise the result and the bounds come from the component's camera bounds.
        /// </summary>
        public bool GetCharacterBounds(CBDatabaseRef characterRef, out Bounds characterBounds)
        {
            characterBounds = emptyBounds;
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                return character.GetCameraBounds(out characterBounds);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the live set for the entered screen. It clears all lookups and ground-area
        /// tracking, spawns every character the save places on that screen, then refreshes
        /// currentCharacter and raises CurrentCharacterChangedEvent. Only the lookup tables are
        /// cleared here; this method destroys no GameObject.
        /// </summary>
        private void onScreenEnteredEvent(CBDatabaseRef screenRef, ScreenInfo screenInfo)
        {
            // clear cache
            activeCharacterDict.Clear();
            activeCharacterReferences.Clear();
            if (activeCharacterGroundComponentHistory != null)
            {
                activeCharacterGroundComponentHistory.Clear();
            }
            if (activeCharacterGroundComponentList != null)
            {
                activeCharacterGroundComponentList.Clear();
            }

            // With no screen info, the lookups stay empty and currentCharacter and the change
            // event are left alone.
            if (screenInfo == null)
            {
                return;
            }

            List<string> activeCharacterList = characterData.GetCharactersOnScreen(screenRef.KeyId);
            foreach (string id in activeCharacterList)
            {
                CharacterComponent character = tryCreateCharacter(new CBDatabaseRef { KeyId = id });
            }

            // Null when the main character is not among the characters spawned for this screen.
            currentCharacter = getCharacter(systemData.GetMainCharacter());

            throwCharacterChangedEvent();
        }

        /// <summary>
        /// Hands the voice-over's audio source to the speaking character if it is spawned;
        /// voice-overs for absent characters are ignored.
        /// </summary>
        private void onCharacterVoiceOverStartedEvent(CBDatabaseRef characterRef, VoiceOverData voData)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StartVoiceOver(voData.audioSource);
            }
        }

        private void onCharacterVoiceOverStoppedEvent(CBDatabaseRef characterRef, VoiceOverData voData)
        {
            CharacterComponent character = getCharacter(characterRef.KeyId);
            if (character != null)
            {
                character.StopVoiceOver();
            }
        }

        /// <summary>
        /// Sends the saved main character reference (null when none is active) and the current live
        /// object (null when it is not spawned).
        /// </summary>
        private void throwCharacterChangedEvent()
        {
            if (CurrentCharacterChangedEvent != null)
            {
                CurrentCharacterChangedEvent(GetMainCharacter(), CurrentCharacter);
            }
        }

        private void throwCharacterScreenChangedEvent(CBDatabaseRef characterRef, CBDatabaseRef screenRef)
        {
            if (CharacterScreenChangedEvent != null)
            {
                CharacterScreenChangedEvent(characterRef, screenRef);
            }
        }
    }
}
