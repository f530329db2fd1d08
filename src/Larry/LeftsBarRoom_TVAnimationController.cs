/*
 * Cycles a TV through a set of channel objects. Update counts a timer down each frame; when it
 * reaches zero, it starts a coroutine that hides the current channel, waits, then activates the
 * next one picked by a ShuffledIntList over the array indices.
 */
using ZalveTec.Utils;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class LeftsBarRoom_TVAnimationController : MonoBehaviour
    {
        [SerializeField] private Vector2 timerInterval;
        [SerializeField] private GameObject[] gameObjectList;

        private GameObject currentChannelInstance;
        private ShuffledIntList shuffler;
        private float timer;

        void Start()
        {
            shuffler = new ShuffledIntList(gameObjectList.Length);
            resetTimer();
        }

        void resetTimer()
        {
            // Each interval is a new random value from 8 to 12 seconds.
            timer = Random.Range(8f, 12f);
        }

        void Update()
        {
            if (timer <= 0)
            {
                StartCoroutine(SwitchChannel());
                resetTimer();
            }
            else
            {
                timer -= Time.deltaTime;
            }
        }

        private IEnumerator SwitchChannel()
        {
            if (currentChannelInstance != null)
            {
                currentChannelInstance.SetActive(false);
            }
            // With int arguments Random.Range excludes the maximum, so this always yields 2,
            // leaving two seconds with no channel active.
            float waitingTime = Random.Range(2, 3);
            yield return new WaitForSeconds(waitingTime);
            currentChannelInstance = gameObjectList[shuffler.Next()];
            currentChannelInstance.SetActive(true);
        }
    }
}
