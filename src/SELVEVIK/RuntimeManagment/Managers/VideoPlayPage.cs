/*
 * Switches a media viewer panel between its normal layout and a full-screen view. Start records
 * the current anchors, offsets and parent of the panel and of its video holder in two
 * ToggleTransform snapshots. OpenVideoPage stretches the panel over newParent and the video over
 * the middle half of the width, with an exit button beside it, and CloseVideoPage restores the
 * recorded values. Without a video holder, Start creates neither snapshot and both calls do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.RuntimeManagment.Managers
{
    [RequireComponent(typeof(NodeMediaViewer))]
    [RequireComponent(typeof(RectTransform))]
    public class VideoPlayPage : MonoBehaviour
    {
        public Transform newParent;

        public RectTransform XButton;
            
        private ToggleTransform mediaViewer;
        private ToggleTransform videoPlayer;
        
        /// <summary>
        /// True only while both snapshots are in full-screen mode.
        /// </summary>
        public bool IsFullScreenMode
        {
            get => mediaViewer.isFullscreen && videoPlayer.isFullscreen;
        }
        
        void Start()
        {
            //VideoHolder is the videoPlayer found in the "NodeMediaViewer" script which contains a VideoPlayer and VideoPlayerAspectFitter
            if (!GetComponent<NodeMediaViewer>().VideoHolder)
            {
                return;
            }
            
            mediaViewer = new ToggleTransform(GetComponent<RectTransform>(), newParent);

            videoPlayer =
                new ToggleTransform(GetComponent<NodeMediaViewer>().VideoHolder.GetComponent<RectTransform>(), null);
        }

        public void OpenVideoPage()
        {
            if (mediaViewer == null || videoPlayer == null)
            {
                return;
            }
            
            mediaViewer.EnterFullScreen();
            videoPlayer.EnterFullScreen(true, XButton);
        }
        
        public void CloseVideoPage()
        {
            if (mediaViewer == null || videoPlayer == null)
            {
                return;
            }
            
            mediaViewer.ExitFullScreen();
            videoPlayer.ExitFullScreen(XButton);
        }
    
        /// <summary>
        /// Keeps the layout of one RectTransform as it was at construction; the snapshot is never
        /// refreshed, so layout changes made later are overwritten on exit.
        /// </summary>
        class ToggleTransform
        {
            private RectTransform rt;
            private Vector2 offsetmin;
            private Vector2 offsetmax;
            private Vector2 anchorMin;
            private Vector2 anchorMax;
            public bool isFullscreen { get; private set; }
            private Transform newParent;
            private Transform oldParent;


            public ToggleTransform(RectTransform rt, Transform newParent = null)
            {
                this.rt = rt;
                offsetmin = rt.offsetMin;
                offsetmax = rt.offsetMax;
                anchorMin = rt.anchorMin;
                anchorMax = rt.anchorMax;
                oldParent = rt.transform.parent;
                this.newParent = newParent;
                isFullscreen = false;
            }

            /// <summary>
            /// Needs a LayoutElement on the same object; ignoring layout stops the parent's layout
            /// group from moving the rect while it is full screen.
            /// </summary>
            public void IgnoreLayout(bool ignore = true)
            {
                rt.GetComponent<LayoutElement>().ignoreLayout = ignore;
            }

            private void Set(Vector2 _offsetMin, Vector2 _offsetMax)
            {
                rt.offsetMax = _offsetMax;
                rt.offsetMin = _offsetMin;
            }

            private void ReSet()
            {
                Set(offsetmin, offsetmax);
            }

            /// <summary>
            /// A repeated call returns early, so full-screen settings are applied only once until
            /// ExitFullScreen runs.
            /// </summary>
            public void EnterFullScreen(bool partial = false, RectTransform exitButton = null)
            {
                const float sizeRatio = 5;
                if (isFullscreen) return;

                IgnoreLayout();
                // SetParent keeps the world position and so changes the offsets, which is why the
                // anchors and offsets are set explicitly afterwards.
                if(newParent) rt.transform.SetParent(newParent);

                // Partial mode spans anchors 0.25 to 0.75 across, the middle half, at full height,
                // and zero offsets then make the rect exactly fill its anchors.
                if (!partial)
                {
                    rt.anchorMin = new Vector2(0, 0);
                    rt.anchorMax = new Vector2(1, 1);
                }
                else
                {
                    rt.anchorMin = new Vector2(0.25f, 0);
                    rt.anchorMax = new Vector2(0.75f, 1);
                }

                Set(Vector2.zero, Vector2.zero);

                // Trace with partial anchorMax (0.75, 1): anchorMax becomes (0.9, 0.8), anchorMin
                // becomes (0.9, 0.8) minus a tenth, giving (0.81, 0.72), and anchorMax is then set
                // to (0.9, 0.9), so the button spans x 0.81 to 0.9 and y 0.72 to 0.9.
                if (exitButton)
                {
                    exitButton.GetComponent<LayoutElement>().ignoreLayout = true;
                    exitButton.anchorMax = rt.anchorMax +
                                           new Vector2(rt.anchorMax.x / sizeRatio, -1 * rt.anchorMax.y / sizeRatio);
                    exitButton.anchorMin = exitButton.anchorMax - exitButton.anchorMax / (sizeRatio * 2);

                    var newSize = new Vector2(exitButton.anchorMax.x, exitButton.anchorMax.x);

                    exitButton.anchorMax = newSize;
                    exitButton.offsetMin = Vector2.zero;
                    exitButton.offsetMax = Vector2.zero;

                    exitButton.gameObject.SetActive(true);
                }

                isFullscreen = true;
            }

            public void ExitFullScreen(RectTransform exitButton = null)
            {
                if (!isFullscreen)
                {
                    return;
                }

                // The parent is restored first because re-parenting changes the offsets;
                // reapplying the recorded anchors and offsets afterwards undoes that change.
                if(newParent) rt.transform.SetParent(oldParent);
                rt.anchorMin = anchorMin;
                rt.anchorMax = anchorMax;
                ReSet();
                IgnoreLayout(false);

                if (exitButton)
                {
                    exitButton.gameObject.SetActive(false);
                }

                isFullscreen = false;
            }
        }
    }
}
