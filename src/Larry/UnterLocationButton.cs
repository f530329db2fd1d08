/*
 * Drives one location button on the Unter screen: a notification badge and a fixed set of match
 * locator markers filled in order from a list of profiles. Awake hides the badge and every marker,
 * so the button shows no matches until UpdateMatchLocator is called with data.
 */
using ZalveTec.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class UnterLocationButton : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Button locationButton;
        [SerializeField] private GameObject notificationObject;
        [SerializeField]
        [ReorderableList(listLabel: false)]
        private MatchLocatorList matchLocatorList;

#region INTERFACE -------------------------------------------------------------

        /// <summary>
        /// Exposed so the owning view can attach and remove click listeners.
        /// </summary>
        public Button Button => locationButton;

#endregion --------------------------------------------------------------------

#region IMPLEMENTATION --------------------------------------------------------

        void Awake()
        {
            SetNotificationState(false);
            UpdateMatchLocator(null);

        }

        public void SetNotificationState(bool state)
        {
            notificationObject.SetActive(state);
        }

        /// <summary>
        /// Every locator is cleared first, then locator i is filled from matches[i]. With 4
        /// locators and 2 matches, locators 0 and 1 show profiles and 2 and 3 stay hidden; matches
        /// beyond the locator count are dropped, and a null list leaves every locator hidden.
        /// </summary>
        public void UpdateMatchLocator(List<TimberProfileData> matches)
        {
            for(int i = 0, c = matchLocatorList.Count; i < c; i++)
            {
                matchLocatorList[i].ClearProfile();
                if(matches != null && i < matches.Count)
                {
                    matchLocatorList[i].SetProfile(matches[i]);
                }
            }
        }

#endregion --------------------------------------------------------------------

#region UTILITY METHODS -------------------------------------------------------

        /// <summary>
        /// Concrete serializable subclass so the generic reorderable list can be edited in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        class MatchLocatorList : ReorderableList<UnterMatchLocator> { }

        
#endregion --------------------------------------------------------------------
    }
}
