/*
 * Keeps this element clear of a target element. When the two overlap it shifts itself up or down
 * by the target's height plus padding, and it shifts back once they no longer overlap. It
 * re-checks only when the target's active state or alpha, the screen size, or its own y has
 * changed, caching those values for the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIHOverlapResolver : MonoBehaviour
{
    public RectTransform targetRectTransform;

    [Range(0,100)]
    public float padding = 10;
    [Range(0, 100)]
    public float minHoverDistance = 20;

    [SerializeField] Direction moveDirection = Direction.UP;

    enum Direction
    {
        UP, DOWN
    }

    bool isJumped;
    RectTransform myRectTransform;
    CanvasRenderer targetRenderer;

    float jumpHeight;
    float? originalHeight;
    float myPrevHeight;
    Vector2 prevScreenResolution;
    
    bool prevTargetActiveState;
    float prevTargetAlpha;

    void Start()
    {
        myRectTransform = GetComponent<RectTransform>();
        myPrevHeight = myRectTransform.position.y;
        prevScreenResolution = new Vector2(Screen.width, Screen.height);
        targetRenderer = targetRectTransform.GetComponent<CanvasRenderer>();

        CalculateHeight();

        SetPosition();
    }

    void CalculateHeight()
    {
        // A world-space height: a 50-unit rect at lossy scale 2 with padding 10 gives 110, or -110
        // when moving down. It is computed once, in Start.
        jumpHeight = targetRectTransform.rect.height * targetRectTransform.lossyScale.y + padding;
        if (moveDirection == Direction.DOWN)
        {
            jumpHeight *= -1;
        }
    }

    Vector3 GetCenter(RectTransform rt)
    {
        return rt.TransformPoint(rt.rect.center);
    }

    Vector3 GetRight(RectTransform rt)
    {
        return GetCenter(rt) + rt.right * rt.rect.width * rt.lossyScale.x / 2;
    }

    Vector3 GetLeft(RectTransform rt)
    {
        return GetCenter(rt) - rt.right * rt.rect.width * rt.lossyScale.x / 2;
    }

    /// <summary>
    /// Measured vertically for both move directions.
    /// </summary>
    float Distance => Mathf.Abs(myRectTransform.position.y - targetRectTransform.position.y);

    /// <summary>
    /// Uses the cached values, which StateChanged refreshes before SetPosition. In Start they are
    /// still false and zero, so no overlap is found until a later change triggers a real check.
    /// </summary>
    bool IsTargetActive => prevTargetAlpha > 0f && prevTargetActiveState;

    /// <summary>
    /// Pivots must be within minHoverDistance vertically and the horizontal spans must strictly
    /// intersect. Spans 0–100 and 100–200 only touch: the second difference is 0, not below zero.
    /// </summary>
    bool IsOverlap => IsTargetActive && 
        (Distance <= minHoverDistance) && 
        (GetLeft(myRectTransform).x - GetRight(targetRectTransform).x < 0) && 
        (GetLeft(targetRectTransform).x - GetRight(myRectTransform).x < 0);

    bool MyPositionChanged => myRectTransform.position.y != myPrevHeight;

    bool TargetStateChanged =>
        prevTargetActiveState != targetRectTransform.gameObject.activeSelf || prevTargetAlpha != targetRenderer?.GetAlpha();

    bool ScrenSizeChanged => prevScreenResolution.x != Screen.width || prevScreenResolution.y != Screen.height;

    bool StateChanged()
    {
        if (TargetStateChanged || ScrenSizeChanged || MyPositionChanged)
        {
            prevScreenResolution = new Vector2(Screen.width, Screen.height);
            prevTargetActiveState = targetRectTransform.gameObject.activeSelf;
            if (targetRenderer != null)
            {
                prevTargetAlpha = targetRenderer.GetAlpha();
            }

            return true;
        }

        return false;
    }

    void Update()
    {
        if (StateChanged())
        {
            SetPosition();
        }
    }

    void SetPosition()
    {
        if (isJumped) JumpedStateSetPosition();
        else OriginalStateSetPosition();
    }

    private void JumpedStateSetPosition()
    {
        if (IsOverlap) return;

        // Records the new y so this move is not taken for an outside position change.
        myRectTransform.position -= myRectTransform.up * jumpHeight;
        myPrevHeight = myRectTransform.position.y;
        isJumped = false;
    }

    private void OriginalStateSetPosition()
    {
        if (!IsOverlap) return;

        myRectTransform.position += myRectTransform.up * jumpHeight;
        myPrevHeight = myRectTransform.position.y;
        isJumped = true;
    }
}
