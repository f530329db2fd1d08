/*
 * A scene component that writes its configured like and comment counts into two TextMeshPro
 * labels. This happens when something outside calls InitializeController, which is exposed through
 * the ExposeMethod attribute.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Databases;


namespace ZalveTec.Larry
{
  public class InstacrapSequenceController : MonoBehaviour, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    private int numberOfLikes;

    [SerializeField]
    private int numberOfComments;

    [SerializeField]
    private TextMeshPro likesText;

    [SerializeField]
    private TextMeshPro commentsText;

    private static InstacrapSystem instacrapSystem;

    public void RegisterSystem( InstacrapSystem instacrapSystem )
    {
      InstacrapSequenceController.instacrapSystem = instacrapSystem;
    }

    /// <summary>
    /// The labels stay unchanged until this is called.
    /// </summary>
    [ExposeMethod]
    public void InitializeController()
    {
      // int.ToString uses the default format with no digit grouping, so 1200 is shown as "1200".
      likesText.SetText( numberOfLikes.ToString() );
      commentsText.SetText( numberOfComments.ToString() );
    }
  }
}
