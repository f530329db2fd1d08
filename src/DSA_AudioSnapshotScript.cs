/*
 * Moves the audio mixer to the assigned snapshot over 0.1 seconds on each enable.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DSA_AudioSnapshotScript : MonoBehaviour
{
    /*public variables*/
    public AudioMixerSnapshot SceneSnapshot;

    /*private methods*/
    private void OnEnable()
    {
        SceneSnapshot.TransitionTo(0.1f);
    }
}
