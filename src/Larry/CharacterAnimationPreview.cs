/*
 * Holds the state of a character animation preview: outfit, ground type, emotion, stance, facing
 * and walk and talk toggles. Two coroutines play a stance transition or a special animation on the
 * spawned character. Each coroutine starts its animation, yields frame by frame while the
 * character reports it playing, then stops it. All calls are keyed by the chosen outfit reference.
 */
using ZalveTec.AI;
using ZalveTec.Databases;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveTec.Larry
{
	public class CharacterAnimationPreview : MonoBehaviour
	{
		public class SearchableListParameter
		{
			public string searchString = string.Empty;
			public Vector2 scrollPosition = Vector2.zero;
		}

		/// <summary>
		/// Nine cells of a 3x3 grid that match alignments index for index. The centre cell has no
		/// content.
		/// </summary>
		private static readonly GUIContent[] alignmentContent = new GUIContent[]
		{
			new GUIContent("."), new GUIContent("."), new GUIContent("."),
			new GUIContent("."), GUIContent.none, new GUIContent("."),
			new GUIContent("."), new GUIContent("."), new GUIContent(".")
		};

		/// <summary>
		/// A row-major 3x3 layout of facings, with the back row first. An index into this list maps
		/// a grid cell to its facing, and the centre slot repeats Back.
		/// </summary>
		private static readonly List<AgentAlignmentEnum> alignments = new List<AgentAlignmentEnum>
		{
			AgentAlignmentEnum.DiagonalBackLeft, AgentAlignmentEnum.Back, AgentAlignmentEnum.DiagonalBackRight,
			AgentAlignmentEnum.Left, AgentAlignmentEnum.Back, AgentAlignmentEnum.Right,
			AgentAlignmentEnum.DiagonalFrontLeft, AgentAlignmentEnum.Front, AgentAlignmentEnum.DiagonalFrontRight
		};

		[Header("References")]

		[SerializeField]
		private CharacterComponent characterPrefab;

		[Header( "Config" )]

		[SerializeField]
		[CBDatabaseRefType(typeof(CharacterOutfitDatabase))]
		private ZalveTec.Databases.CBDatabaseRef outfitReference;
		[HideInInspector]
		[SerializeField]
		private CharacterOutfit outfit;

		[SerializeField]
		[ZalveTec.Databases.CBDatabaseRefType( typeof( GroundTypesDatabase ) )]
		private ZalveTec.Databases.CBDatabaseRef groundReference;

		private CharacterEmotionReference activeEmotion;

		private CharacterStanceReference activeStance;

		[HideInInspector]
		[SerializeField]
		private CharacterStanceCollection stanceCollection;

		private AgentAlignmentEnum activeAlignment;

		private bool talkingState = false;
		private bool walkingState = false;

		private bool animationWindowToggled = false;

		private CharacterComponent character;

		private CharacterAnimationReference activeAnimationReference;

		private bool previewingSpecialAnimation;

		public CharacterComponent GetCharacter()
		{
			return character;
		}

		#region Stances

		/// <summary>
		/// This is an iterator, so it does nothing unless it is run through StartCoroutine. Stop is
		/// called in the first frame in which the transition no longer reports playing.
		/// </summary>
		IEnumerator handleStanceTransition(CharacterStanceReference stanceReference)
		{
			character.StartStanceTransition(outfitReference, stanceReference);

			while (character.IsStanceTransitionPlaying(outfitReference, stanceReference))
			{
				yield return null;
			}

			character.StopStanceTransition(outfitReference, stanceReference);
		}

		#endregion

		#region Special Animations

		/// <summary>
		/// previewingSpecialAnimation stays true from the play call until the stop call, which
		/// comes in the first frame the animation stops reporting playing.
		/// </summary>
		IEnumerator handleSpecialAnimation(CharacterAnimationReference specialAnimationReference)
		{
			previewingSpecialAnimation = true;

			character.PlaySpecialAnimation(outfitReference, specialAnimationReference);

			while (character.IsSpecialAnimationPlaying(outfitReference, specialAnimationReference))
			{
				yield return null;
			}

			character.StopSpecialAnimation(outfitReference, specialAnimationReference);

			previewingSpecialAnimation = false;
		}

		#endregion
	}
}
