/*
 * A serializable set of per-facing animations for eight facings, each paired with a flag saying
 * whether that facing is available. Get maps an alignment to its animations, or returns null when
 * that facing is not available. The lookup dictionary is built from the flags on the first Get.
 * Nothing in this class rebuilds it, so changes to flags or fields after that first call are not
 * seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
	using ZalveTec.AI;

    [Serializable]
    public class CharacterStandardAnimationsCollection
    {
        [SerializeField]
        private bool isFrontAvailable;
        
        [SerializeField]
        [ConditionalReadOnly("isFrontAvailable", false)]
        private CharacterAnimations front;

        [SerializeField]
        private bool isFrontLeftAvailable;

        [SerializeField]
        [ConditionalReadOnly("isFrontLeftAvailable", false)]
        private CharacterAnimations frontLeft;

        [SerializeField]
        private bool isLeftAvailable;

        [SerializeField]
        [ConditionalReadOnly("isLeftAvailable", false)]
        private CharacterAnimations left;

        [SerializeField]
        private bool isBackLeftAvailable;

        [SerializeField]
        [ConditionalReadOnly("isBackLeftAvailable", false)]
        private CharacterAnimations backLeft;

        [SerializeField]
        private bool isBackAvailable;

        [SerializeField]
        [ConditionalReadOnly("isBackAvailable", false)]
        private CharacterAnimations back;

        [SerializeField]
        private bool isBackRightAvailable;

        [SerializeField]
        [ConditionalReadOnly("isBackRightAvailable", false)]
        private CharacterAnimations backRight;

        [SerializeField]
        private bool isRightAvailable;

        [SerializeField]
        [ConditionalReadOnly("isRightAvailable", false)]
        private CharacterAnimations right;

        [SerializeField]
        private bool isFrontRightAvailable;

        [SerializeField]
        [ConditionalReadOnly("isFrontRightAvailable", false)]
        private CharacterAnimations frontRight;

        /// <summary>
        /// A lazy cache filled by createDirectionDict. A facing whose flag is false gets no key at
        /// all.
        /// </summary>
        private Dictionary<AgentAlignmentEnum, CharacterAnimations> directionDict;

		/// <summary>
		/// Each branch adds a different facing key, so Add never meets a duplicate. After the first
		/// call the dictionary is non-null, and the body is skipped.
		/// </summary>
		private void createDirectionDict()
		{
			if ( directionDict == null )
			{
				directionDict = new Dictionary<AgentAlignmentEnum, CharacterAnimations>();

				if ( isFrontAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.Front, front );
				}
				if ( isFrontLeftAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.DiagonalFrontLeft, frontLeft );
				}
				if ( isLeftAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.Left, left );
				}
				if ( isBackLeftAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.DiagonalBackLeft, backLeft );
				}
				if ( isBackAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.Back, back );
				}
				if ( isBackRightAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.DiagonalBackRight, backRight );
				}
				if ( isRightAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.Right, right );
				}
				if ( isFrontRightAvailable )
				{
					directionDict.Add( AgentAlignmentEnum.DiagonalFrontRight, frontRight );
				}
			}
		}

		/// <summary>
		/// For example, with only isFrontAvailable and isLeftAvailable set, Get(Left) returns left,
		/// and Get(Back) returns null even if back is assigned. Any facing without a key, including
		/// alignments outside these eight, also yields null, so callers must handle null.
		/// </summary>
		public CharacterAnimations Get( AgentAlignmentEnum alignment )
        {
			createDirectionDict();

			CharacterAnimations walkingAnimations;

            if ( directionDict.TryGetValue( alignment, out walkingAnimations ) )
            {
                return walkingAnimations;
            }

            return null;
        }
    }
}
