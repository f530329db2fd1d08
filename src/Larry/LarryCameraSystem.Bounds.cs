using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Extensions;

namespace ZalveTec.Larry
{
    public partial class LarryCameraSystem
    {
        #region Bounds Methods
        /// <summary>
        /// The bounds around the active focus targets (the main character and the listed
        /// characters), moved by the focus config's offset and grown by its expansion. The depth
        /// stays that of the current bounds. False, with the current bounds, when no target
        /// character is found.
        /// </summary>
        public bool GetFocusBounds(Bounds current, out Bounds focus)
        {
            focus = current;
            bool found = false;
            Bounds characterBounds;

            if (activeFocusTarget.FocusMainCharacter && characterSystem.IsMainCharacterActive() && characterSystem.GetCharacterBounds(characterSystem.GetMainCharacter(), out characterBounds)) {
                focus = characterBounds;
                found = true;
            }

            foreach (CBDatabaseRef characterRef in activeFocusTarget.FocusCharacters) {
                if (characterSystem.GetCharacterBounds(characterRef, out characterBounds)) {
                    if (found) {
                        focus.Encapsulate(characterBounds);
                    }
                    else {
                        focus = characterBounds;
                        found = true;
                    }
                }
            }

            if (!found) {
                focus = current;
                return false;
            }

            Vector3 center = focus.center + activeFocusConfig.Offset;
            Vector3 size = focus.size + activeFocusConfig.Expand;
            focus = new Bounds(new Vector3(center.x, center.y, current.center.z), new Vector3(size.x, size.y, current.size.z));
            return true;
        }

        /// <summary>
        /// The bounds widened to the forced aspect ratio, then scaled down to fit inside the screen
        /// bounds (keeping their aspect) and moved inside them.
        /// </summary>
        public bool GetCorrectedBounds(Bounds bounds, out Bounds corrected)
        {
            Vector3 size = bounds.size;

            if (activeAspectRatioSettings != null && activeAspectRatioSettings.ForceAspectRatio && size.y > 0) {
                float aspect = activeAspectRatioSettings.AspectRatio;
                if (size.x / size.y < aspect) {
                    size.x = size.y * aspect;
                }
                else {
                    size.y = size.x / aspect;
                }
            }

            if (currentScreenBounds != null) {
                Bounds screen = currentScreenBounds.GetBounds();
                float scale = Mathf.Min(1f, size.x > 0 ? screen.size.x / size.x : 1f, size.y > 0 ? screen.size.y / size.y : 1f);
                size = new Vector3(size.x * scale, size.y * scale, size.z);
                corrected = BoundsExtensions.RestrictBounds(screen, new Bounds(bounds.center, size));
                corrected = new Bounds(new Vector3(corrected.center.x, corrected.center.y, bounds.center.z), size);
                return true;
            }

            corrected = new Bounds(bounds.center, size);
            return true;
        }
        #endregion
    }
}
