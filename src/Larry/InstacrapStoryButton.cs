/*
 * A UI widget for one story entry. It shows a thumbnail, a lock overlay and a notification badge,
 * and exposes its Button so that InstacrapView can attach click listeners to it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
  public class InstacrapStoryButton : MonoBehaviour
  {
    [Header( "References" )]
    [SerializeField]
    private Button button;

    [SerializeField]
    private Image thumbnailImage;

    [SerializeField]
    private GameObject lockObject;

    [SerializeField]
    private GameObject notificationObject;

    public Button Button
    {
      get
      {
        return button;
      }
    }

    /// <summary>
    /// The button starts with no badge and in the locked state. InstacrapView.Start then applies
    /// the real unlocked state.
    /// </summary>
    void Awake()
    {
      SetNotificationState( false );
      SetUnlockedState( false );
    }

    public void SetThumbnail( Sprite thumbnail )
    {
      // overrideSprite is set instead of sprite, so the Image's assigned sprite is left in place
      // underneath.
      thumbnailImage.overrideSprite = thumbnail;
    }

    public void SetNotificationState( bool state )
    {
      notificationObject.SetActive( state );
    }

    /// <summary>
    /// The lock overlay is shown as the inverse of state, and clicks are disabled for as long as
    /// the entry is locked.
    /// </summary>
    public void SetUnlockedState( bool state )
    {
      lockObject.SetActive( !state );

      button.interactable = state;
    }
  }
}
