/*
 * Plays the sibling PlayableDirector's timeline backwards. Each frame it steps the time down by
 * the frame duration and evaluates manually, then stops and disables itself at zero.
 */
using UnityEngine;
using UnityEngine.Playables;


namespace SELVEVIK.Generic
{
    [RequireComponent(typeof(PlayableDirector))]
    public class ReversePlayback : MonoBehaviour
    {

        private PlayableDirector director;

        // Start is called before the first frame update
        void Start()
        {

            director = GetComponent<PlayableDirector>();
            // Stopping keeps the director from advancing time itself, and starting just under the
            // duration makes the first evaluated frame the timeline's end.
            director.Stop();
            director.time = director.playableAsset.duration - 0.01;
            director.Evaluate();
        }

        // Update is called once per frame
        void Update()
        {
            double at = director.time - Time.deltaTime;
            if (at < 0)
            {
                at = 0;
            }
            director.time = at;
            director.Evaluate();
            // at was clamped to exactly 0 above, so this equality holds on the final step.
            if (at == 0)
            {
                director.Stop();
                this.enabled = false;

            }
        }
    }
}
