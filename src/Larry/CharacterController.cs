/*
 * Moves a character toward a direction at a speed that can differ per facing alignment, and
 * delegates position and alignment to the sibling CharacterComponent. Per-alignment speeds come
 * from the current outfit through OutfitChangedEvent, which is subscribed only while the component
 * is enabled. Until an outfit change arrives, and for alignments missing from the outfit's table,
 * the configured speed applies.
 */
using System.Collections.Generic;

using UnityEngine;

using ZalveTec.AI;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(CharacterComponent))]
    public class CharacterController : BaseNavAgentMovementController
    {
        [Header("Config")]
        [SerializeField]
        private float speed = 10;

        [Header("References")]
        [SerializeField]
        private CharacterComponent characterComponent;

        private Transform cachedTransform;
        private Dictionary<AgentAlignmentEnum, float> speedDict;

        /// <summary>
        /// Clears speedDict so that the default speed applies until the first outfit change.
        /// </summary>
        private void Awake()
        {
            this.cachedTransform = base.gameObject.GetComponent<Transform>(); 
            this.speedDict = null;
        }

        private void OnEnable()
        {
            this.characterComponent.OutfitChangedEvent += this.onOutfitChangedEvent;
        }

        private void OnDisable()
        {
            this.characterComponent.OutfitChangedEvent -= this.onOutfitChangedEvent;
        }

        /// <summary>
        /// Unsubscribing a handler that is no longer subscribed leaves a C# event unchanged, so
        /// repeating the removal after OnDisable is harmless.
        /// </summary>
        private void OnDestroy()
        {
            this.characterComponent.OutfitChangedEvent -= this.onOutfitChangedEvent;
        }

        /// <summary>
        /// The step is speed × map scale × 0.01 × deltaTime, capped at distance so it never
        /// overshoots. Example: speed 10, scale 1 and deltaTime 0.02 give 0.002 units, and with
        /// only 0.001 left the character moves 0.001. The speed lookup uses the alignment of the
        /// raw direction.
        /// </summary>
        public override void Move(Vector3 direction, float distance)
        {
            float actualSpeed;
            if (this.speedDict == null || !this.speedDict.TryGetValue(direction.GetAlignment(), out actualSpeed))
            {
                actualSpeed = this.speed;
            }

            var position = this.GetPosition();
            position += direction.normalized * Mathf.Min((actualSpeed * ScalemapController.GetScale(position) * 0.01f) * Time.deltaTime, distance);
            this.SetPosition(position);
            this.SetAlignment(direction.normalized.GetAlignment());
            // Turns the object so that its local right axis points along the movement direction.
            this.cachedTransform.right = direction.normalized;
        }

        public override Vector3 GetPosition()
        {
            return this.characterComponent.GetPosition();
        }

        public override void SetPosition(Vector3 position)
        {
            this.characterComponent.SetPosition(position);
        }

        public override void SetAlignment(AgentAlignmentEnum alignment)
        {
            this.characterComponent.SetAlignment(alignment);
        }

        private void onOutfitChangedEvent(CharacterOutfitDatabaseEntry outfit)
        {
            this.speedDict = outfit.GetSpeedDictionary();
        }
    }
}
