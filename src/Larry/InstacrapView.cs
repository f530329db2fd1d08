/*
 * A phone app screen that lists Instacrap stories as buttons built from a configured list. Each
 * button takes its locked state from InstacrapSystem, and clicking it starts that story's sequence
 * from the game. Awake fetches the four shared systems and builds the buttons and their click
 * actions, keyed by story KeyId. OnEnable and OnDisable attach and detach those actions and the
 * system events, and each unlock event refreshes the matching button. Showing and hiding slide the
 * app between two anchored positions while fading its canvas group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
  public class InstacrapView : AInterfaceView, CBComponent<PiPhoneSystem>, CBComponent<InstacrapSystem>, CBComponent<NotificationsSystem>, CBComponent<InputSystem>
  {
    /// <summary>
    /// Pairs a story's database reference with its thumbnail. The view keys its buttons and actions
    /// by Location.KeyId.
    /// </summary>
    [Serializable]
    public class InstacrapViewStoryElement
    {
      [SerializeField]
      [CBDatabaseRefType(typeof(InstacrapDatabase))]
      private CBDatabaseRef instacrapStoryReference;

      [SerializeField]
      private Sprite thumbnailSprite;

      public CBDatabaseRef Location
      {
        get
        {
          return instacrapStoryReference;
        }
      }

      public Sprite Sprite
      {
        get
        {
          return thumbnailSprite;
        }
      }
    }

    /// <summary>
    /// A non-generic subclass of ReorderableList, used as the type of the serialized list field.
    /// </summary>
    [Serializable]
    public class InstacrapViewStoryElementList : ReorderableList<InstacrapViewStoryElement> {}

    [Header( "References" )]
    [SerializeField]
    private RectTransform appTransform;
    [SerializeField]
    private CanvasGroup appGroup;
    [Space]
    [SerializeField]
    [ReorderableList( true )]
    private InstacrapViewStoryElementList locationViews;

    [SerializeField]
    private InstacrapStoryButton instacrapStoryButtonTemplate;
    [SerializeField]
    private Transform instacrapStoriesParent;

    [Header( "Config" )]
    [SerializeField]
    private RectTransform standbyPosition;
    [SerializeField]
    private RectTransform activePosition;
    [Space]
    [SerializeField]
    private float activateDuration;
    [SerializeField]
    private float deactivateDuration;
    [SerializeField]
    [CBDatabaseRefType(typeof(UnterLocationsDatabase))]
    private CBDatabaseRef selectedLocationRef = null;

    private CBDatabaseRef selectedStoryReference = null;
    /// <summary>
    /// Both dictionaries are filled together in Awake under the same KeyId keys, which lets
    /// OnEnable and OnDisable pair each action with its button.
    /// </summary>
    private Dictionary<String, InstacrapStoryButton> locationButtonDict;
    private Dictionary<String, UnityAction> locationButtonActionDict;

    /// <summary>
    /// Static, so these are shared by every InstacrapView, and each is fetched from SystemManager
    /// only while it is still null.
    /// </summary>
    private static PiPhoneSystem piPhoneSystem;
    private static InstacrapSystem instacrapSystem;
    private static NotificationsSystem notificationSystem;
    private static InputSystem inputSystem;

    public void RegisterSystem( PiPhoneSystem System )
    {
      piPhoneSystem = System;
    }

    public void RegisterSystem( InstacrapSystem System )
    {
      instacrapSystem = System;
    }

    public void RegisterSystem( NotificationsSystem System )
    {
      notificationSystem = System;
    }

    public void RegisterSystem( InputSystem System )
    {
      inputSystem = System;
    }

    void Awake()
    {
      if( piPhoneSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<PiPhoneSystem>() );
      }

      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      if( notificationSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<NotificationsSystem>() );
      }

      if ( inputSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InputSystem>() );
      }
      
      // OnEnable iterates these dictionaries right after Awake, so they must be created here.
      locationButtonDict = new Dictionary<string, InstacrapStoryButton>();
      locationButtonActionDict = new Dictionary<string, UnityAction>();

      foreach(InstacrapViewStoryElement element in locationViews)
      {
        CBDatabaseRef locationRef = element.Location;
        // locationRef is a loop-local, so each lambda captures its own story reference.
        UnityAction action = () => onInstacrapStoryButtonSubmitted( locationRef );
        // Buttons are cloned from the template under instacrapStoriesParent, in list order.
        InstacrapStoryButton button = Instantiate( instacrapStoryButtonTemplate, instacrapStoriesParent );
        button.SetThumbnail( element.Sprite );
        
        // Dictionary.Add throws on a repeated KeyId, so each story may appear only once in
        // locationViews.
        locationButtonActionDict.Add( element.Location.KeyId, action );
        locationButtonDict.Add( element.Location.KeyId, button );
      }
    }

    /// <summary>
    /// Start brings every button up to date with the saved unlock list, then drops input focus and
    /// snaps the app to its hidden pose.
    /// </summary>
    void Start()
    {
      foreach(InstacrapViewStoryElement element in locationViews)
      {
        onInstacrapStoryUnlockedEvent( element.Location );
      }

      SetInputFocus( false );
      // With zero duration, the empty loop steps the tween enumerator to the end within this call
      // instead of running it as a coroutine.
      IEnumerator hideInterfaceIt = hideInterface( 0.0f );
      while ( hideInterfaceIt.MoveNext() ) { }
    }

    /// <summary>
    /// Click listeners are attached here rather than in Awake so that they follow the enabled
    /// state.
    /// </summary>
    void OnEnable()
    {
      instacrapSystem.InstacrapSequenceUnlockedEvent += onInstacrapStoryUnlockedEvent;
      notificationSystem.NotificationPushEvent += onNotificationPushEvent;
      notificationSystem.NotificationClearEvent += onNotificationClearEvent;
      inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;

      foreach(var action in locationButtonActionDict)
      {
        InstacrapStoryButton button;
        
        if( locationButtonDict.TryGetValue( action.Key, out button ) )
        {
          // The stored UnityAction instance is added, which is what allows RemoveListener to find
          // this same instance later.
          button.Button.onClick.AddListener( action.Value );
        }
      }
    }

    void OnDisable()
    {
      instacrapSystem.InstacrapSequenceUnlockedEvent -= onInstacrapStoryUnlockedEvent;
      notificationSystem.NotificationPushEvent -= onNotificationPushEvent;
      notificationSystem.NotificationClearEvent -= onNotificationClearEvent;
      inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

      foreach(var action in locationButtonActionDict)
      {
        InstacrapStoryButton button;
        
        if( locationButtonDict.TryGetValue( action.Key, out button ) )
        {
          button.Button.onClick.RemoveListener( action.Value );
        }
      }
    }

    /// <summary>
    /// Repeats the removal done in OnDisable. Removing handlers that are no longer attached has no
    /// effect.
    /// </summary>
    void OnDestroy()
    {
      instacrapSystem.InstacrapSequenceUnlockedEvent -= onInstacrapStoryUnlockedEvent;
      notificationSystem.NotificationPushEvent -= onNotificationPushEvent;
      notificationSystem.NotificationClearEvent -= onNotificationClearEvent;
      inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

      foreach(var action in locationButtonActionDict)
      {
        InstacrapStoryButton button;
        
        if( locationButtonDict.TryGetValue( action.Key, out button ) )
        {
          button.Button.onClick.RemoveListener( action.Value );
        }
      }
    } 

    /// <summary>
    /// The app accepts interaction when a pointer is active or the view has input focus, and never
    /// while input is disabled.
    /// </summary>
    protected override void updateInteractableState()
    {
      appGroup.interactable = ( InputSystem.IsPointerActive || inputFocus ) && !inputDisabled;
    }

    protected override void updateSelectedGameObject()
    {
      if( ( !InputSystem.IsPointerActive ) && inputFocus )
      {
      }
    }

    /// <summary>
    /// Returns the tween enumerator for the caller to run. Any other state returns null.
    /// </summary>
    public override IEnumerator SetVisibilityState( VisibilityStateEnum visibilityState )
    {
      switch ( visibilityState )
      {
        case VisibilityStateEnum.Show:
          return showInterface( activateDuration );
        case VisibilityStateEnum.Hide:
          return hideInterface( deactivateDuration );
        default:
          return null;
      }
    }

    /// <summary>
    /// Moves from the standby position to the active position while fading alpha from 0 to 1, both
    /// over the same duration.
    /// </summary>
    private IEnumerator showInterface( float duration )
    {
      return TweenOperations.runParallelOperations(
        TweenOperations.translateAnchoredPosition( appTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, duration, Easing.Type.EaseOutQuart ),
        TweenOperations.fadeCanvasGroup( appGroup, 0.0f, 1.0f, duration )
      );
    }

    /// <summary>
    /// The reverse of showInterface, moving from the active position to standby while fading alpha
    /// from 1 to 0.
    /// </summary>
    private IEnumerator hideInterface( float duration )
    {
      return TweenOperations.runParallelOperations
      (
        TweenOperations.translateAnchoredPosition( appTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition, duration, Easing.Type.EaseOutQuart ),
        TweenOperations.fadeCanvasGroup( appGroup, 1.0f, 0.0f, duration )
      );
    }

    /// <summary>
    /// Start also calls this for every configured story. It re-reads the unlock state rather than
    /// assuming it is unlocked, and ignores references that have no button.
    /// </summary>
    private void onInstacrapStoryUnlockedEvent( CBDatabaseRef storyReference )
    {
      InstacrapStoryButton button;

      if( locationButtonDict.TryGetValue( storyReference.KeyId, out button  ) )
      {
        button.SetUnlockedState( instacrapSystem.GetInstacrapSequenceUnlocked( storyReference ) );
      }
    }

    /// <summary>
    /// Locked buttons are already non-interactable; this check also stops a locked story from being
    /// played if the action is invoked.
    /// </summary>
    private void onInstacrapStoryButtonSubmitted( CBDatabaseRef storyReference )
    {
      if( instacrapSystem.GetInstacrapSequenceUnlocked( storyReference ) )
      {
        instacrapSystem.PlayInstacrapSequenceFromGame( storyReference );
      }
    }

    private void onNotificationPushEvent( BaseNotificationData notificationData )
    {
    }

    private void onNotificationClearEvent( BaseNotificationData notificationData )
    {
    }

    /// <summary>
    /// Switching between pointer and controller changes whether the app accepts interaction, so
    /// both states are refreshed.
    /// </summary>
    private void onInputDeviceChangedEvent( InputDevice inputDevice )
    {
      updateInteractableState();
      updateSelectedGameObject();
    }
  }
}
