/*
 * Database of character outfits. Each entry pairs an outfit component with a snoop reference, a
 * tintmap flag, walk sounds per ground type and a walking speed for each of eight facing
 * directions. The indexer and GetSpeedDictionary expose those speeds by alignment.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Utils;
using ZalveTec.Expressions;
using ZalveTec.StyleDef;

using ZalveTec.AI;

namespace ZalveTec.Larry
{
    [CBDatabasePath("Outfits", "OutfitsDatabase")]
    [CBDatabaseMenuEntry("Characters/Outfits")]
    public class CharacterOutfitDatabase : CBDatabase<CharacterOutfitDatabaseEntry>
    {

    }

    public class CharacterOutfitDatabaseEntry : DatabaseEntry
    {
        #region Private properties

        [SerializeField]
        [CBDatabaseRefType(typeof(SnoopDatabase))]
        private CBDatabaseRef snoop;        

        [SerializeField]
        private CharacterOutfit outfitData;

        /// <summary>
        /// Read by CharacterComponent.SetOutfit, which keeps only the first group for each ground
        /// type.
        /// </summary>
        [Header("Walksounds")]

        [SerializeField]
        [ReorderableList(false)]
        private CharacterOutfitWalksoundsList walksounds;



        [SerializeField]
        private bool useTintmap = true;

        

        /// <summary>
        /// Every speed defaults to 10, so an outfit moves equally fast in all directions until
        /// these are set.
        /// </summary>
        [Header("Speed")]

        [SerializeField]
        private float speedFront = 10.0f;

        [SerializeField]
        private float speedBack = 10.0f;

        [SerializeField]
        private float speedLeft = 10.0f;

        [SerializeField]
        private float speedRight = 10.0f;

        [SerializeField]
        private float speedDFR = 10.0f;

        [SerializeField]
        private float speedDFL = 10.0f;

        [SerializeField]
        private float speedDBR = 10.0f;

        [SerializeField]
        private float speedDBL = 10.0f;

        #endregion


        #region Database entry implementation

        public CBDatabaseRef GetSnoop()
        {
            return snoop;
        }


        public CharacterOutfit GetOutfit()
        {
            return outfitData;
        }

        public bool UseTintmap
        {
            get
            {
                return useTintmap;
            }
        }

        /// <summary>
        /// Maps each of the eight direction values to its speed field. Any other value of the enum
        /// falls through and returns 0.
        /// </summary>
        public float this[AgentAlignmentEnum direction]
        {
            get
            {
                float speed = 0.0f;

                switch(direction)
                {
                    case AgentAlignmentEnum.Back:
                        speed = speedBack;
                        break;

                    case AgentAlignmentEnum.DiagonalBackLeft:
                        speed = speedDBL;
                        break;

                    case AgentAlignmentEnum.DiagonalBackRight:
                        speed = speedDBR;
                        break;

                    case AgentAlignmentEnum.DiagonalFrontLeft:
                        speed = speedDFL;
                        break;

                    case AgentAlignmentEnum.DiagonalFrontRight:
                        speed = speedDFR;
                        break;

                    case AgentAlignmentEnum.Front:
                        speed = speedFront;
                        break;

                    case AgentAlignmentEnum.Left:
                        speed = speedLeft;
                        break;

                    case AgentAlignmentEnum.Right:
                        speed = speedRight;
                        break;
                }

                return speed;
            }
        }


        /// <summary>
        /// Builds a new dictionary with one entry for every enum value, each read through the
        /// indexer, so values without a speed field map to 0. Because a new dictionary is made on
        /// each call, a caller can change it without affecting the entry.
        /// </summary>
        public Dictionary<AgentAlignmentEnum, float> GetSpeedDictionary()
        {
            Dictionary<AgentAlignmentEnum, float> directionSpeedDict = new Dictionary<AgentAlignmentEnum, float>();

            foreach(AgentAlignmentEnum alignment in EnumUtilities.GetValues<AgentAlignmentEnum>())
            {
                directionSpeedDict.Add(alignment, this[alignment]);
            }
            

            return directionSpeedDict;
        }


        public CharacterOutfitWalksoundsList GetWalksounds()
        {
            return walksounds;
        }


        #endregion
    }

    [System.Serializable]
    public class CharacterOutfitWalksoundsList : ReorderableList<CharacterOutfitWalksoundsListEntry> { }
    


    /// <summary>
    /// Pairs a ground type key with the walk-sound group played when a character walks on that
    /// ground.
    /// </summary>
    [System.Serializable]
    public class CharacterOutfitWalksoundsListEntry
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(GroundTypesDatabase))]
        private CBDatabaseRef groundTypeRef;

        [SerializeField]
        private SFXGroup walksounds;



        public CBDatabaseRef GroundType
        {
            get
            {
                return groundTypeRef;
            }
        }

        public SFXGroup Walksounds
        {
            get
            {
                return walksounds;
            }
        }


    }
    }
