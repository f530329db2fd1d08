/*
 * Command that starts a video player and, when its wait flag is set, reports itself done only once
 * the player has stopped playing.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.Video;

namespace ZalveTec.GFX
{
    [CBStatementMenuEntry("Video/Start Playback")]
    public class StartPlaybackCommand :CBCommand
    {
        [SerializeField]
        VideoPlayer targetPlayer;

        [SerializeField]
        bool wait;

        public override void ResolveReferences ( IExposedPropertyTable resolver )
        {
        }

        public override bool Wait ()
        {
            return wait;
        }

        public override void StartExecution()
        {
            targetPlayer.Play();
        }

        public override bool IsDone()
		{
			if( !wait ) {
				return true;
			}
			// With waiting on, completion follows the player's isPlaying flag turning false.
			return ( targetPlayer.isPlaying == false );
		}
    }
}
