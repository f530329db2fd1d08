/*
 * Makes an object pulse: its uniform scale and its Z rotation each swing back and forth between a
 * minimum and a maximum, over separate durations, driven by a timer that starts at zero.
 */
using UnityEngine;
public class SkipAnimator : MonoBehaviour
{
  #pragma warning disable 0649
  [Header("Config")]
  [SerializeField] private float minScale;
  [SerializeField] private float maxScale;
  [SerializeField] private float scaleDuration;
  [SerializeField] private float minRotation;
  [SerializeField] private float maxRotation;
  [SerializeField] private float rotationDuration;

  [Header("RunTime Data")]
  [SerializeField, ReadOnly] private float timer;
  #pragma warning restore 0649

  private Transform cachedTransform;

  private void Awake()
  {
    cachedTransform = gameObject.GetComponent<Transform>();
  }

  private void Start()
  {
    timer = 0f;
  }

  private void Update()
  {
    timer += Time.deltaTime;
    // PingPong divided by the duration rises from 0 to 1 and falls back again; with scaleDuration
    // 2 and timer 3, PingPong gives 1, so the scale is halfway between minScale and maxScale.
    cachedTransform.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, Mathf.PingPong(timer, scaleDuration) / scaleDuration);
    cachedTransform.localRotation = Quaternion.Euler(Vector3.forward * Mathf.Lerp(minRotation, maxRotation, Mathf.PingPong(timer, rotationDuration) / rotationDuration));
  }
}
