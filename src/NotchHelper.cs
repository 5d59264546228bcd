/*
 * Fits a RectTransform to Screen.safeArea, optionally lowering its top to leave room for a status
 * bar whose height comes from a static getter, and sizes four edge images to cover the strips
 * outside that area. Update queues a fit when the screen changes and the static flags allow it,
 * and UpdateNotch runs it. The flags and the getter are static, so every instance shares them. The
 * edges come from GenEdgeHiders, and Start destroys the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotchHelper : MonoBehaviour
{
    public delegate float FloatAction();

    /// <summary>
    /// While it is null, GetStatusBarHeight returns 0.
    /// </summary>
    private static FloatAction heightGetFunc = null;
    public static bool isEnabled = true;
    public static bool forceEnable = false;

    private RectTransform rectTransform;

    /// <summary>
    /// Set by Update or DBG_ForceUpdate, and cleared right after a fit, so each request gives one
    /// fit.
    /// </summary>
    private bool toUpdate = false;

    /// <summary>
    /// Update queues a fit only when both this and prevOrient differ from the current screen.
    /// </summary>
    private Vector2 prevScreenSize = Vector2.zero;

    public bool includeStatusBar = true;

    public bool enableHidingBg  = true;

    private ScreenOrientation prevOrient;

    /// <summary>
    /// The parent's Image, which SetHidingBg finds or creates on first use.
    /// </summary>
    private Image hidingBgImg = null;

    /// <summary>
    /// notchEdges is the container that GenEdgeHiders creates, and the four edges are its children.
    /// </summary>
    private GameObject leftEdge, rightEdge, botEdge, topEdge, notchEdges;
    private Color edgeClr = Color.black;

    public bool HasNotchEdges { get { return notchEdges != null; } }

    void Awake() {
    }

    void Start()
    {
        Destroy(this);
    }

    private void UpdateNotch() {
        UpdateNotchCo();
    }

    private void UpdateNotchCo() {
        if (rectTransform == null) { return; }
        Rect totSafeArea = Screen.safeArea;
        // totalHeight holds the screen width and totalWidth holds the screen height, and the code
        // below uses them that way.
        float totalHeight = Screen.width, totalWidth = Screen.height;

        if (includeStatusBar) {
            // For example, with a screen height of 2000, a safe-area yMax of 1950 and a status bar
            // of 80, yMax is lowered to 1920.
            if (totSafeArea.yMax > totalWidth - GetStatusBarHeight()) {
                totSafeArea.yMax = totalWidth - GetStatusBarHeight();
            }
        }

        // Edge Hiders
        float leftHide = totSafeArea.xMin, rightHide = totalHeight - totSafeArea.xMax, topHide = totalWidth - totSafeArea.yMax, botHide = totSafeArea.yMin;
        // The hide values above are the pixel strips between the safe area and each screen side.
        // The anchors turn the safe rect into fractions of the screen: an xMin of 100 on a width
        // of 1000 gives 0.1.
        Vector2 anchorMin = totSafeArea.position, anchorMax = totSafeArea.position + totSafeArea.size;
        anchorMin.x /= totalHeight;
        anchorMin.y /= totalWidth;
        anchorMax.x /= totalHeight;
        anchorMax.y /= totalWidth;

        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
        // Zero offsets make the rect match its anchors exactly.
        rectTransform.offsetMax = Vector3.zero;
        rectTransform.offsetMin = Vector3.zero;

        // Pixel sizes are divided by the edge's world scale, kept at 0.1 or above, to turn them into
        // local units.
        float adjScaleX = Mathf.Max(0.1f, topEdge.transform.lossyScale.x), adjScaleY = Mathf.Max(0.1f, topEdge.transform.lossyScale.y);

        // Each strip sits outside the safe rect: the top edge gets a height of topHide and its top
        // pivot is moved up by the same amount. It is then widened by leftHide and rightHide so it
        // covers the corners. With a lossy scale of 0.5, a 40 px strip becomes 80 local units.
        RectTransform edge = (topEdge.transform as RectTransform);
        edge.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, topHide / adjScaleY);
        edge.anchoredPosition = new Vector2(0, topHide / adjScaleY);
        edge.offsetMin = new Vector2(-leftHide / adjScaleX, edge.offsetMin.y);
        edge.offsetMax = new Vector2(rightHide / adjScaleX, edge.offsetMax.y);

        // This mirrors the top edge, growing downward from the bottom of the safe rect.
        edge = (botEdge.transform as RectTransform);
        edge.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, botHide / adjScaleY);
        edge.anchoredPosition = new Vector2(0, -botHide / adjScaleY);
        edge.offsetMin = new Vector2(-leftHide / adjScaleX, edge.offsetMin.y);
        edge.offsetMax = new Vector2(rightHide / adjScaleX, edge.offsetMax.y);

        // The side strips reach up by the top strip and down by the bottom strip, so the corners
        // are covered from both directions.
        float extMax = topHide;
        edge = (leftEdge.transform as RectTransform);
        edge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, leftHide / adjScaleX);
        edge.anchoredPosition = new Vector2(-leftHide / adjScaleX, 0);
        edge.offsetMin = new Vector2(edge.offsetMin.x, -botHide / adjScaleY);
        edge.offsetMax = new Vector2(edge.offsetMax.x, extMax / adjScaleY);

        edge = (rightEdge.transform as RectTransform);
        edge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rightHide / adjScaleX);
        edge.anchoredPosition = new Vector2(rightHide / adjScaleX, 0);
        edge.offsetMin = new Vector2(edge.offsetMin.x, -botHide / adjScaleY);
        edge.offsetMax = new Vector2(edge.offsetMax.x, extMax / adjScaleY);
    }

    void Update()
    {
        if (IsEnabled()) { 
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            // Both the orientation and the size must change for a fit to be queued; a change in
            // only one of them leaves the previous values in place.
            if (prevOrient != Screen.orientation && screenSize != prevScreenSize) {
                prevOrient = Screen.orientation;
                prevScreenSize = screenSize;
                toUpdate = true;
            } 

            if (toUpdate) {
                UpdateNotch();
                toUpdate = false;
            }
       }
    }

    /// <summary>
    /// Returns 0 when no getter has been set.
    /// </summary>
    private float GetStatusBarHeight() {
        if (heightGetFunc != null) {
            return heightGetFunc();
        }
        return 0;
    }

    public static void SetStatusBarHeightGetter(FloatAction heightGetFunc) {
        NotchHelper.heightGetFunc = heightGetFunc;
    }

    /// <summary>
    /// From the inspector's context menu, this queues a fit for the next Update while fitting is
    /// enabled.
    /// </summary>
    [ContextMenu("ForceUpdate")]
    public void DBG_ForceUpdate() {
        toUpdate = true;
    }

    public bool IsEnabled() {
        // Fitting runs while isEnabled is true, or always when forceEnable is set.
        if (forceEnable) { return true; }
        return isEnabled; 
    }

    /// <summary>
    /// Uses the parent's Image, or adds a black one, and then only toggles it. This expects the
    /// object to have a parent.
    /// </summary>
    private void SetHidingBg(bool state) {
        if (hidingBgImg == null) {
            hidingBgImg = transform.parent.gameObject.GetComponent<Image>();
            if (hidingBgImg == null) {
                hidingBgImg = transform.parent.gameObject.AddComponent<Image>();
                if (hidingBgImg != null) {
                    hidingBgImg.color = Color.black;
                }
            }
        }

        if(hidingBgImg) { 
            hidingBgImg.enabled = state;
        }
    }

    private void GenEdgeHiders() {
        // The container stretches over this object. ignoreLayout stops a layout group on this
        // object from moving it.
        notchEdges = new GameObject("NotchEdges", new System.Type[] { typeof(RectTransform) });
        notchEdges.AddComponent<LayoutElement>().ignoreLayout = true;
        notchEdges.transform.SetParent(transform, false);
        (notchEdges.transform as RectTransform).anchorMin = new Vector2(0, 0);
        (notchEdges.transform as RectTransform).anchorMax = new Vector2(1, 1);
        (notchEdges.transform as RectTransform).pivot = new Vector2(0.5f, 0.5f);
        (notchEdges.transform as RectTransform).offsetMax = Vector3.zero;
        (notchEdges.transform as RectTransform).offsetMin = Vector3.zero;
        notchEdges.transform.localPosition = Vector3.zero;


        // Each edge is anchored along its own side with its pivot on that side, and starts at zero
        // size until UpdateNotchCo sizes it.
        leftEdge = new GameObject("Left", new System.Type[] { typeof(RectTransform) });
        leftEdge.transform.SetParent(notchEdges.transform, false);
        (leftEdge.transform as RectTransform).anchorMin = new Vector2(0, 0);
        (leftEdge.transform as RectTransform).anchorMax = new Vector2(0, 1);
        (leftEdge.transform as RectTransform).pivot = new Vector2(0, 0.5f);
        (leftEdge.transform as RectTransform).offsetMax = Vector3.zero;
        (leftEdge.transform as RectTransform).offsetMin = Vector3.zero;
        Image img = leftEdge.AddComponent<Image>();
        img.color = edgeClr;

        rightEdge = new GameObject("Right", new System.Type[] { typeof(RectTransform) });
        rightEdge.transform.SetParent(notchEdges.transform, false);
        (rightEdge.transform as RectTransform).anchorMin = new Vector2(1, 0);
        (rightEdge.transform as RectTransform).anchorMax = new Vector2(1, 1);
        (rightEdge.transform as RectTransform).pivot = new Vector2(1, 0.5f);
        (rightEdge.transform as RectTransform).offsetMax = Vector3.zero;
        (rightEdge.transform as RectTransform).offsetMin = Vector3.zero;
        img = rightEdge.AddComponent<Image>();
        img.color = edgeClr;

        botEdge = new GameObject("Bot", new System.Type[] { typeof(RectTransform) });
        botEdge.transform.SetParent(notchEdges.transform, false);
        (botEdge.transform as RectTransform).anchorMin = new Vector2(0, 0);
        (botEdge.transform as RectTransform).anchorMax = new Vector2(1, 0);
        (botEdge.transform as RectTransform).pivot = new Vector2(0.5f, 0);
        (botEdge.transform as RectTransform).offsetMax = Vector3.zero;
        (botEdge.transform as RectTransform).offsetMin = Vector3.zero;
        img = botEdge.AddComponent<Image>();
        img.color = edgeClr;

        topEdge = new GameObject("Top", new System.Type[] { typeof(RectTransform) });
        topEdge.transform.SetParent(notchEdges.transform, false);
        (topEdge.transform as RectTransform).anchorMin = new Vector2(0, 1);
        (topEdge.transform as RectTransform).anchorMax = new Vector2(1, 1);
        (topEdge.transform as RectTransform).pivot = new Vector2(0.5f, 1);
        (topEdge.transform as RectTransform).offsetMax = Vector3.zero;
        (topEdge.transform as RectTransform).offsetMin = Vector3.zero;
        img = topEdge.AddComponent<Image>();
        img.color = edgeClr;
    }

    /// <summary>
    /// Does nothing until GenEdgeHiders has created the container.
    /// </summary>
    public void ShowNotchEdges(bool show) {
        if (notchEdges != null) { 
            notchEdges.gameObject.SetActive(show);
        }
    }


    /// <summary>
    /// Reports the edges' current sizes in local units, and uses 0 for any edge that does not
    /// exist.
    /// </summary>
    public void GetSizes(out float left, out float right, out float top, out float bottom) {
        left = leftEdge ? (leftEdge.transform as RectTransform).rect.width : 0;
        right = rightEdge ? (rightEdge.transform as RectTransform).rect.width : 0;
        top = topEdge ? (topEdge.transform as RectTransform).rect.height : 0;
        bottom = botEdge ? (botEdge.transform as RectTransform).rect.height : 0;
    }

    /// <summary>
    /// Expects GenEdgeHiders to have run, and puts the container back flush with this object.
    /// </summary>
    public void ResetLayout() {
        RectTransform notchBounds = notchEdges.GetComponent<RectTransform>();
        notchBounds.offsetMin = notchBounds.offsetMax = Vector2.zero;
    }

}
