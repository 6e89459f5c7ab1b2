/*
 * Static helpers that show and hide UI objects with DOTween tweens: scaling from or to zero,
 * sliding in from or out past a canvas side, and fading a CanvasGroup. The show helpers activate
 * the object before tweening. The hide helpers deactivate it from the tween's completion callback,
 * so it stays visible while animating out. The slide helpers derive an off-side coordinate from
 * the pixel-adjusted rects of the object and its canvas. MoveOut puts the object back at its
 * starting world position once hidden. Every call returns at once, and the animation runs over the
 * following frames.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public static class UIAnimator
{
    #region SCALING

    /// <summary>
    /// Scale is zeroed before activation so the object never shows a frame at full size. It then
    /// grows to unit scale, whatever its scale was before.
    /// </summary>
    public static void PopUp(GameObject gameObject, Ease easeType, float duration)
    {
        gameObject.transform.localScale = Vector3.zero;

        gameObject.SetActive(true);
        
        gameObject.transform.DOScale(Vector3.one, duration).SetEase(easeType);
        
    }

    /// <summary>
    /// Starts from unit scale, overwriting any current scale. The object is deactivated only after
    /// the shrink finishes.
    /// </summary>
    public static void PopOut(GameObject gameObject, Ease easeType, float duration)
    {
        gameObject.transform.localScale = Vector3.one;

        // make the object decrease smoothly
        gameObject.transform.DOScale(Vector3.zero, duration).SetEase(easeType).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
        
    }

    #endregion

    #region POSITIONING

    /// <summary>
    /// Animate the <b>UI</b> object to move along the canvas.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="easeType"></param>
    /// <param name="duration"></param>
    /// <param name="moveInFrom"></param>
    public static void MoveIn(GameObject gameObject, Ease easeType, float duration, UIDirections moveInFrom)
    {
        // Needs a RectTransform on the object and a Canvas on it or one of its parents.
        RectTransform objectRT = gameObject.GetComponent<RectTransform>();
        Canvas canvas = gameObject.GetComponentInParent<Canvas>();
        RectTransform canvasRT = canvas.GetComponent<RectTransform>();

        // The current anchored position is kept as the tween's destination before the object is
        // moved off to the side.
        Vector3 originalPos = objectRT.anchoredPosition;
        Vector3 outPos = gameObject.transform.localPosition;

        switch (moveInFrom)
        {
            // MOVE IN UP
            case UIDirections.Up:
                {
                    // PixelAdjustRect gives each rect in local space, so its y is the bottom edge
                    // relative to the pivot. With a centered 100-high object and a centered
                    // 1080-high canvas, that is -50 + -540 = -590. Up takes the absolute value,
                    // 590, and Down keeps -590.
                    outPos.y = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y);
                    break;
                }
            // MOVE IN DOWN
            case UIDirections.Down:
                {
                    outPos.y = RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y;
                    break;
                }
            // MOVE IN LEFT
            case UIDirections.Left:
                {
                    // Left keeps the raw, usually negative sum for x. Right takes its absolute
                    // value.
                    outPos.x = RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x;
                    break;
                }
            // MOVE IN RIGHT
            case UIDirections.Right:
                {
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
            default:
                {
                    // An unlisted direction is placed as for Right, but the second switch has no
                    // default. The object is then left at the offset with no tween.
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
        }

        // The offset goes through localPosition, the source of the copy, so the axis that is not
        // changed stays where it was.
        gameObject.transform.localPosition = outPos;

        // Activation comes after placement, so the object first appears off to the side.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Only the axis changed above is tweened back to its saved anchored value.
        switch (moveInFrom)
        {
            case UIDirections.Up:
                {
                    objectRT.DOAnchorPosY(originalPos.y, duration).SetEase(easeType);
                    break;
                }
            case UIDirections.Down:
                {
                    objectRT.DOAnchorPosY(originalPos.y, duration).SetEase(easeType);
                    break;
                }
            case UIDirections.Left:
                {
                    objectRT.DOAnchorPosX(originalPos.x, duration).SetEase(easeType);
                    break;
                }
            case UIDirections.Right:
                {
                    objectRT.DOAnchorPosX(originalPos.x, duration).SetEase(easeType);
                    break;
                }
        }

    }

    /// <summary>
    /// Animate the <b>UI</b> object to use the first canvas it finds in it's <b>root</b> to move along the canvas.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="easeType"></param>
    /// <param name="duration"></param>
    /// <param name="moveOutTo"></param>
    public static void MoveOut(GameObject gameObject, Ease easeType, float duration, UIDirections moveOutTo)
    {
        // Computes the same off-side coordinates as MoveIn, here as tween targets. The world
        // position is saved so Reset can restore it after hiding.
        RectTransform objectRT = gameObject.GetComponent<RectTransform>();
        Vector3 originalPos = gameObject.transform.position;

        Canvas canvas = gameObject.GetComponentInParent<Canvas>();
        RectTransform canvasRT = canvas.GetComponent<RectTransform>();

        // Only one axis of this copy is replaced, and only that axis is used, as an anchored
        // coordinate.
        Vector3 outPos = gameObject.transform.position;

        switch (moveOutTo)
        {
            // MOVE OUT UP
            case UIDirections.Up:
                {
                    outPos.y = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y);
                    break;
                }
            // MOVE OUT DOWN
            case UIDirections.Down:
                {
                    outPos.y = RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y;
                    break;
                }
            // MOVE OUT LEFT
            case UIDirections.Left:
                {
                    outPos.x = RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x;
                    break;
                }
            // MOVE OUT RIGHT
            case UIDirections.Right:
                {
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
            default:
                {
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
        }

        // Logs the computed target on every call.
        Debug.Log($"Outside position: {outPos}");

        // Each branch restores the world position and deactivates the object when its tween
        // completes. With no default case, an unlisted direction starts no tween and the object
        // stays active where it is.
        switch (moveOutTo)
        {
            case UIDirections.Up:
                {
                    objectRT.DOAnchorPosY(outPos.y, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Down:
                {
                    objectRT.DOAnchorPosY(outPos.y, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Left:
                {
                    objectRT.DOAnchorPosX(outPos.x, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Right:
                {
                    objectRT.DOAnchorPosX(outPos.x, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
        }

    }

    /// <summary>
    /// Animate the <b>UI</b> object to use the defined <paramref name="canvas"/> to move along the canvas.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="easeType"></param>
    /// <param name="duration"></param>
    /// <param name="moveOutTo"></param>
    /// <param name="canvas"></param>
    public static void MoveOut(GameObject gameObject, Ease easeType, float duration, UIDirections moveOutTo, Canvas canvas)
    {
        // Same steps as the overload above, but the caller supplies the canvas used for both pixel
        // adjustment and the canvas rect, instead of the nearest parent canvas.
        RectTransform objectRT = gameObject.GetComponent<RectTransform>();
        Vector3 originalPos = gameObject.transform.position;

        RectTransform canvasRT = canvas.GetComponent<RectTransform>();

        Vector3 outPos = gameObject.transform.position;

        switch (moveOutTo)
        {
            // MOVE OUT UP
            case UIDirections.Up:
                {
                    outPos.y = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y);
                    break;
                }
            // MOVE OUT DOWN
            case UIDirections.Down:
                {
                    outPos.y = RectTransformUtility.PixelAdjustRect(objectRT, canvas).y + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).y;
                    break;
                }
            // MOVE OUT LEFT
            case UIDirections.Left:
                {
                    outPos.x = RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x;
                    break;
                }
            // MOVE OUT RIGHT
            case UIDirections.Right:
                {
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
            default:
                {
                    outPos.x = Mathf.Abs(RectTransformUtility.PixelAdjustRect(objectRT, canvas).x + RectTransformUtility.PixelAdjustRect(canvasRT, canvas).x);
                    break;
                }
        }

        Debug.Log($"Outside position: {outPos}");

        switch (moveOutTo)
        {
            case UIDirections.Up:
                {
                    objectRT.DOAnchorPosY(outPos.y, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Down:
                {
                    objectRT.DOAnchorPosY(outPos.y, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Left:
                {
                    objectRT.DOAnchorPosX(outPos.x, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
            case UIDirections.Right:
                {
                    objectRT.DOAnchorPosX(outPos.x, duration).SetEase(easeType).OnComplete(delegate
                    {
                        Reset(gameObject, originalPos);
                    });
                    break;
                }
        }

    }

    /// <summary>
    /// The position is restored before deactivation, so the object is back in place while inactive.
    /// It runs only from MoveOut's completion callbacks.
    /// </summary>
    static void Reset(GameObject gameObject, Vector3 position)
    {
        gameObject.transform.position = position;
        gameObject.SetActive(false);
    }

    #endregion

    #region FADING

    /// <summary>
    /// An inactive group starts at alpha 0 so it fades in from invisible. An active one fades from
    /// its current alpha to targetAlpha.
    /// </summary>
    public static void FadeIn(CanvasGroup canvasGroup, Ease easeType, float targetAlpha, float duration)
    {
        // A fade still running, such as a FadeOut that would hide the group when done, is stopped.
        canvasGroup.DOKill();
        if (!canvasGroup.gameObject.activeSelf)
        {
            canvasGroup.alpha = 0;
            canvasGroup.gameObject.SetActive(true);
        }

        canvasGroup.DOFade(targetAlpha, duration).SetEase(easeType);
    }

    /// <summary>
    /// Fades from the current alpha to 0 and deactivates the group only on completion. The group
    /// then sits at alpha 0, the same value FadeIn would set for an inactive group.
    /// </summary>
    public static void FadeOut(CanvasGroup canvasGroup, Ease easeType, float duration)
    {
        canvasGroup.DOFade(0, duration).SetEase(easeType).OnComplete(delegate {
            canvasGroup.gameObject.SetActive(false);
        });
    }

    #endregion

}
