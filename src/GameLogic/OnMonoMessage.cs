/*
 * Turns every Unity message that it declares into one call to the abstract Execute, tagged with
 * the matching MonoMessagesEnum value. Unity finds these private methods by name and calls them on
 * each subclass instance, so a subclass handles all of them in one switch instead of declaring
 * each method. The message arguments (colliders, layer index, focus flag, audio buffer and so on)
 * are dropped, so Execute learns only which message arrived. Only OnRenderImage does anything
 * after Execute.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GameLogic
{
    /// <summary>
    /// Declaring a message here makes Unity call it on every subclass, even when Execute ignores
    /// that message. Examples are Update every frame, OnGUI several times per frame, and the camera
    /// and audio hooks.
    /// </summary>
    public abstract class OnMonoMessage : MonoBehaviour
    {
        /// <summary>
        /// Awake runs once, before Start and before the first Update. Execute must not rely on
        /// other objects' Start having run yet.
        /// </summary>
        private void Awake()
        {
            Execute(MonoMessagesEnum.Awake);
        }

        /// <summary>
        /// FixedUpdate runs on the physics step, so it can run zero or several times between two
        /// Update calls.
        /// </summary>
        private void FixedUpdate()
        {
            Execute(MonoMessagesEnum.FixedUpdate);
        }

        private void LateUpdate()
        {
            Execute(MonoMessagesEnum.LateUpdate);
        }

        /// <summary>
        /// The IK layer index is discarded, so Execute cannot tell which animator layer asked for
        /// IK.
        /// </summary>
        private void OnAnimatorIK(int layerIndex)
        {
            Execute(MonoMessagesEnum.OnAnimatorIK);
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            Execute(MonoMessagesEnum.OnApplicationFocus);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Execute(MonoMessagesEnum.OnApplicationPause);
        }

        private void OnApplicationQuit()
        {
            Execute(MonoMessagesEnum.OnApplicationQuit);
        }

        /// <summary>
        /// Unity calls this on the audio thread, not the main thread, so Execute gets
        /// OnAudioFilterRead concurrently with the other messages. The data array is left untouched
        /// here.
        /// </summary>
        private void OnAudioFilterRead(float[] data, int channels)
        {
            Execute(MonoMessagesEnum.OnAudioFilterRead);
        }

        private void OnBecameInvisible()
        {
            Execute(MonoMessagesEnum.OnBecameInvisible);
        }

        private void OnBecameVisible()
        {
            Execute(MonoMessagesEnum.OnBecameVisible);
        }

        /// <summary>
        /// All collision and trigger handlers pass only the enum tag. Execute cannot see what was
        /// hit or whether the contact was 2D or 3D except through the tag itself.
        /// </summary>
        private void OnCollisionEnter(Collision collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionEnter);
        }

        private void OnCollisionEnter2D(Collision2D collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionEnter2D);
        }

        private void OnCollisionExit(Collision collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionExit);
        }

        private void OnCollisionExit2D(Collision2D collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionExit2D);
        }

        private void OnCollisionStay(Collision collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionStay);
        }

        private void OnCollisionStay2D(Collision2D collisionInfo)
        {
            Execute(MonoMessagesEnum.OnCollisionStay2D);
        }

        private void OnConnectedToServer()
        {
            Execute(MonoMessagesEnum.OnConnectedToServer);
        }

        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            Execute(MonoMessagesEnum.OnControllerColliderHit);
        }

        private void OnDestroy()
        {
            Execute(MonoMessagesEnum.OnDestroy);
        }

        private void OnDisable()
        {
            Execute(MonoMessagesEnum.OnDisable);
        }

        private void OnDisconnectedFromServer(NetworkDisconnection info)
        {
            Execute(MonoMessagesEnum.OnDisconnectedFromServer);
        }

        private void OnDrawGizmos()
        {
            Execute(MonoMessagesEnum.OnDrawGizmos);
        }

        private void OnDrawGizmosSelected()
        {
            Execute(MonoMessagesEnum.OnDrawGizmosSelected);
        }

        private void OnEnable()
        {
            Execute(MonoMessagesEnum.OnEnable);
        }

        private void OnFailedToConnect(NetworkConnectionError error)
        {
            Execute(MonoMessagesEnum.OnFailedToConnect);
        }

        private void OnFailedToConnectToMasterServer(NetworkConnectionError info)
        {
            Execute(MonoMessagesEnum.OnFailedToConnectToMasterServer);
        }

        /// <summary>
        /// OnGUI can be called more than once per frame, once for each GUI event, so Execute sees
        /// this tag repeatedly.
        /// </summary>
        private void OnGUI()
        {
            Execute(MonoMessagesEnum.OnGUI);
        }

        private void OnJointBreak(float breakForce)
        {
            Execute(MonoMessagesEnum.OnJointBreak);
        }

        private void OnMasterServerEvent(MasterServerEvent msEvent)
        {
            Execute(MonoMessagesEnum.OnMasterServerEvent);
        }

        private void OnMouseDown()
        {
            Execute(MonoMessagesEnum.OnMouseDown);
        }

        private void OnMouseDrag()
        {
            Execute(MonoMessagesEnum.OnMouseDrag);
        }

        private void OnMouseEnter()
        {
            Execute(MonoMessagesEnum.OnMouseEnter);
        }

        private void OnMouseExit()
        {
            Execute(MonoMessagesEnum.OnMouseExit);
        }

        private void OnMouseOver()
        {
            Execute(MonoMessagesEnum.OnMouseOver);
        }

        private void OnMouseUp()
        {
            Execute(MonoMessagesEnum.OnMouseUp);
        }

        private void OnMouseUpAsButton()
        {
            Execute(MonoMessagesEnum.OnMouseUpAsButton);
        }

        private void OnNetworkInstantiate(NetworkMessageInfo info)
        {
            Execute(MonoMessagesEnum.OnNetworkInstantiate);
        }

        private void OnParticleCollision(GameObject other)
        {
            Execute(MonoMessagesEnum.OnParticleCollision);
        }

        private void OnPlayerConnected(NetworkPlayer player)
        {
            Execute(MonoMessagesEnum.OnPlayerConnected);
        }

        private void OnPlayerDisconnected(NetworkPlayer player)
        {
            Execute(MonoMessagesEnum.OnPlayerDisconnected);
        }

        private void OnPostRender()
        {
            Execute(MonoMessagesEnum.OnPostRender);
        }

        private void OnPreCull()
        {
            Execute(MonoMessagesEnum.OnPreCull);
        }

        private void OnPreRender()
        {
            Execute(MonoMessagesEnum.OnPreRender);
        }

        /// <summary>
        /// Declaring OnRenderImage makes a camera on this object send its rendered image through
        /// here each frame.
        /// </summary>
        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Execute(MonoMessagesEnum.OnRenderImage);
            // Execute runs first, then the source is copied to dest unchanged. Without this copy
            // dest would not receive the camera image.
            Graphics.Blit(src, dest);
        }

        private void OnRenderObject()
        {
            Execute(MonoMessagesEnum.OnRenderObject);
        }

        private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
        {
            Execute(MonoMessagesEnum.OnSerializeNetworkView);
        }

        private void OnServerInitialized()
        {
            Execute(MonoMessagesEnum.OnServerInitialized);
        }

        private void OnTransformChildrenChanged()
        {
            Execute(MonoMessagesEnum.OnTransformChildrenChanged);
        }

        private void OnTransformParentChanged()
        {
            Execute(MonoMessagesEnum.OnTransformParentChanged);
        }

        private void OnTriggerEnter(Collider other)
        {
            Execute(MonoMessagesEnum.OnTriggerEnter);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Execute(MonoMessagesEnum.OnTriggerEnter2D);
        }

        private void OnTriggerExit(Collider other)
        {
            Execute(MonoMessagesEnum.OnTriggerExit);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            Execute(MonoMessagesEnum.OnTriggerExit2D);
        }

        private void OnTriggerStay(Collider other)
        {
            Execute(MonoMessagesEnum.OnTriggerStay);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            Execute(MonoMessagesEnum.OnTriggerStay2D);
        }

        /// <summary>
        /// OnValidate runs in the editor when the script loads or an inspector value changes, so
        /// Execute may receive it outside play mode.
        /// </summary>
        private void OnValidate()
        {
            Execute(MonoMessagesEnum.OnValidate);
        }

        private void OnWillRenderObject()
        {
            Execute(MonoMessagesEnum.OnWillRenderObject);
        }

        /// <summary>
        /// Reset runs in the editor when the component is first added or reset from the inspector.
        /// </summary>
        private void Reset()
        {
            Execute(MonoMessagesEnum.Reset);
        }

        private void Start()
        {
            Execute(MonoMessagesEnum.Start);
        }

        /// <summary>
        /// Update runs once per frame while the component is enabled, after Start on its first
        /// frame.
        /// </summary>
        private void Update()
        {
            Execute(MonoMessagesEnum.Update);
        }


        /// <summary>
        /// Subclasses receive every tag listed above through this single method and pick out the
        /// ones they care about.
        /// </summary>
        protected abstract void Execute(MonoMessagesEnum message);
    }
}
