/*
 * Each LateUpdate, tests every active character's position against the 2D colliders on one layer
 * and gathers the area components linked to the colliders it hits. It compares those with the
 * previous frame's areas, calling Enter on newly reached areas and Exit on areas that were left.
 * raycastActionAreas only collects results into two static caches. LateUpdate then compares them
 * with activeCharacters and activeActionAreaDict, which hold the previous frame's state. Within a
 * frame, all Enter calls run before any Exit call, and characters over no collider drop out of the
 * active list.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ZalveTec.Larry
{
	using ZalveTec.Databases;
	using ZalveTec.Systems;
    
    [RequireComponent(typeof(SystemManager))]
    public class CharacterAreaSystem : CBSystem
    {
        /// <summary>
        /// Static scratch collections, shared by every instance and cleared at the start of each
        /// raycastActionAreas call. The collections that call hands back are these same objects, so
        /// they stay valid only until the next call.
        /// </summary>
        private static List<CBDatabaseRef> cachedCharacterReferenceList = new List<CBDatabaseRef>(50);
        private static Dictionary<string, List<ACharacterAreaComponent>> cachedCharacterAreaComponentDict = new Dictionary<string, List<ACharacterAreaComponent>>();

        [Header("System dependencies")]

        [SerializeField]
        private CharacterSystem characterSystem;

        /// <summary>
        /// Sized once in Awake from raycastMaxResults. OverlapPointNonAlloc writes at most that
        /// many colliders, and any further overlaps at a point are not reported.
        /// </summary>
        private Collider2D[] resultCache = null;

        [SerializeField]
        private LayerMask raycastLayer = 0;

		[Header("Config")]

		[SerializeField]
		private int raycastMaxResults = 20;

		/// <summary>
		/// The previous frame's state: the characters that overlapped at least one collider, and
		/// for each character's KeyId the areas it was in.
		/// </summary>
		private List<CBDatabaseRef> activeCharacters = new List<CBDatabaseRef>(50);
        private Dictionary<string, List<ACharacterAreaComponent>> activeActionAreaDict = new Dictionary<string, List<ACharacterAreaComponent>>(50);

        private void Awake()
        {
			resultCache = new Collider2D[raycastMaxResults];
        }

        private void LateUpdate()
        {
            List<CBDatabaseRef> reachedCharacterReferences;
            Dictionary<string, List<ACharacterAreaComponent>> reachedCharacterActionAreaDict;

            // raycastActionAreas always returns true, so this block runs on every LateUpdate.
            if (raycastActionAreas(characterSystem.GetActiveCharacters(), out reachedCharacterReferences, out reachedCharacterActionAreaDict))
            {
                foreach (CBDatabaseRef characterReference in reachedCharacterReferences)
                {
                    List<ACharacterAreaComponent> reachedCharacterActionAreas, oldCharacterActionAreas;

                    // Enter pass: an area is entered when it is in this frame's list but not in
                    // last frame's. For example, if last frame held {A} and this frame holds {A,
                    // B}, only B.Enter is called.
                    if (reachedCharacterActionAreaDict.TryGetValue(characterReference.KeyId, out reachedCharacterActionAreas))
                    {

                        if (!activeActionAreaDict.TryGetValue(characterReference.KeyId, out oldCharacterActionAreas))
                        {
                            oldCharacterActionAreas = null;
                        }

                        foreach (ACharacterAreaComponent reachedActionArea in reachedCharacterActionAreas)
                        {
                            if (
                                    oldCharacterActionAreas == null ||
                                    !oldCharacterActionAreas.Contains(reachedActionArea)
                               )
                            {
                                reachedActionArea.Enter(characterReference);
                            }
                        }
                    }
                }

                // Exit pass over last frame's characters: each old area missing from this frame's
                // list gets Exit. A character now on no collider has no entry in the reached
                // dictionary, so all of its old areas exit. For example, going from {A, B} to {A}
                // calls B.Exit.
                foreach (CBDatabaseRef characterReference in activeCharacters)
                {
                    List<ACharacterAreaComponent> oldCharacterActionAreas;

                    if (activeActionAreaDict.TryGetValue(characterReference.KeyId, out oldCharacterActionAreas))
                    {
                        List<ACharacterAreaComponent> reachedCharacterActionAreas;

                        if (!reachedCharacterActionAreaDict.TryGetValue(characterReference.KeyId, out reachedCharacterActionAreas))
                        {
                            reachedCharacterActionAreas = null;
                        }

                        foreach (ACharacterAreaComponent oldActionArea in oldCharacterActionAreas)
                        {
                            if (
                                    reachedCharacterActionAreas == null ||
                                    !reachedCharacterActionAreas.Contains(oldActionArea)
                               )
                            {
                                oldActionArea.Exit(characterReference);
                            }
                        }

                        // Emptied so that a character that left every collider enters again
                        // next time; characters still on colliders are refilled below.
                        oldCharacterActionAreas.Clear();
                    }
                }

                // Previous-frame state is rebuilt by copying, because the reached collections are
                // the static caches that the next raycast clears.
                activeCharacters.Clear();

                foreach (CBDatabaseRef characterReference in reachedCharacterReferences)
                {
                    activeCharacters.Add(characterReference);

                    List<ACharacterAreaComponent> activeCharacterActionAreas;

                    // A list is created once per KeyId and kept on later frames, including for
                    // characters that have since left every collider.
                    if (!activeActionAreaDict.TryGetValue(characterReference.KeyId, out activeCharacterActionAreas))
                    {
						activeCharacterActionAreas = new List<ACharacterAreaComponent>(raycastMaxResults);
                        activeActionAreaDict.Add(characterReference.KeyId, activeCharacterActionAreas);
                    }

                    activeCharacterActionAreas.Clear();

                    List<ACharacterAreaComponent> reachedCharacterActionAreas;

                    if (reachedCharacterActionAreaDict.TryGetValue(characterReference.KeyId, out reachedCharacterActionAreas))
                    {
                        foreach (ACharacterAreaComponent reachedActionArea in reachedCharacterActionAreas)
                        {
                            activeCharacterActionAreas.Add(reachedActionArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the characters whose position overlaps at least one collider on raycastLayer,
        /// with the linked areas under each one, keyed by KeyId. A character that overlaps only
        /// colliders without a linked area is still listed, with an empty area list. Characters
        /// that the character system cannot resolve are skipped.
        /// </summary>
        private bool raycastActionAreas(List<CBDatabaseRef> activeCharacterReferences, out List<CBDatabaseRef> characterReferences, out Dictionary<string, List<ACharacterAreaComponent>> characterActionAreas)
        {
            // Do all the character raycasting but don't call anything. This resolves the issue of Updates being called during raycasting leading to characters being moved within raycasting.
            cachedCharacterReferenceList.Clear();
            cachedCharacterAreaComponentDict.Clear();

            foreach (CBDatabaseRef characterReference in activeCharacterReferences)
            {
                CharacterComponent activeCharacter = characterSystem.GetCharacter(characterReference);

                if (activeCharacter != null)
                {
					int n = Physics2D.OverlapPointNonAlloc(activeCharacter.GetPosition(), resultCache, raycastLayer.value);

                    if (n >= 1)
                    {
                        cachedCharacterReferenceList.Add(characterReference);

                        List<ACharacterAreaComponent> activeCharacterReachedAreas;

                        // The dictionary was cleared above, so a list is found here only when the
                        // same KeyId appears twice in the input. Clear then keeps only the later
                        // occurrence's hits.
                        if (!cachedCharacterAreaComponentDict.TryGetValue(characterReference.KeyId, out activeCharacterReachedAreas))
                        {
							activeCharacterReachedAreas = new List<ACharacterAreaComponent>(raycastMaxResults);
                            cachedCharacterAreaComponentDict.Add(characterReference.KeyId, activeCharacterReachedAreas);
                        }

                        activeCharacterReachedAreas.Clear();

						for (int i = 0; i < n; i++)
                        {
                            // The lookup uses the hit collider's own GameObject, so the
                            // CharacterAreaCollider must sit on the same object as that collider.
                            CharacterAreaCollider characterAreaCollider = resultCache[i].gameObject.GetComponent<CharacterAreaCollider>();

                            if (characterAreaCollider != null)
                            {
                                ACharacterAreaComponent linkedActionArea = characterAreaCollider.GetLinkedActionArea();

                                if (linkedActionArea != null)
                                {
                                    activeCharacterReachedAreas.Add(linkedActionArea);
                                }
                            }
                        }
                    }
                }
            }

            // The static caches themselves are handed out, not copies.
            characterReferences = cachedCharacterReferenceList;
            characterActionAreas = cachedCharacterAreaComponentDict;

            return true;
        }
    }
}
