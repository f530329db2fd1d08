/*
 * Marker image for one matched profile on a location button. SetProfile shows the marker and, when
 * the profile has a picture, takes the Unter marker sprite from the first picture's database
 * entry; ClearProfile hides the marker and removes the sprite override.
 */
using ZalveTec.Databases;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class UnterMatchLocator : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image image;
        /// <summary>
        /// Shared by all markers and fetched from CBDatabaseManager on first use.
        /// </summary>
        private static TimberProfilePicsDatabase _timberProfilePicturesDB;

#region IMPLEMENTATION --------------------------------------------------------

        static TimberProfilePicsDatabase timberProfilePicturesDB
        {
            get
            {
                if(_timberProfilePicturesDB == null)
                {
                    _timberProfilePicturesDB = CBDatabaseManager.GetDatabase<TimberProfilePicsDatabase>();
                }
                return _timberProfilePicturesDB;
            }
        }
#endregion --------------------------------------------------------------------

#region INTERFACE -------------------------------------------------------------

        public void SetProfile(TimberProfileData data)
        {
            // A profile with no pictures is still shown, using the image's own sprite if
            // ClearProfile removed the override beforehand.
            if(data.pictureRefs.Count >= 1)
            {
                TimberProfilePicsDatabaseEntry entry = timberProfilePicturesDB.GetEntry(data.pictureRefs[0]);
                image.overrideSprite = entry.GetUnterMarker();
            }

            gameObject.SetActive(true);
        }

        public void ClearProfile()
        {
            gameObject.SetActive(false);
            image.overrideSprite = null;
        }

#endregion --------------------------------------------------------------------
    }
}
