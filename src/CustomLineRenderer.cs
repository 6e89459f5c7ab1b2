/*
 * Draws a LineRenderer whose points glide to each new set of positions instead of jumping there.
 * Initialize sizes the line and both buffers and must run first. ActivateLine collapses every
 * point onto one position and shows the line. Each RenderLine call then records the points
 * currently drawn and restarts a single coroutine that lerps them toward the new set over
 * transitionTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CustomLineRenderer : MonoBehaviour
{
    [HideInInspector]public bool isActive;
    public float transitionTime = 0.02f;// the time line renderer will wait until transiting
    private LineRenderer lineRenderer;
    private int positionsCount;
    private Vector3[] previousPositions;
    private Vector3[] nextPositions;

    Coroutine lerpLineCoroutine;
    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    /// <summary>
    /// Must run before ActivateLine or RenderLine, because those index the arrays created here; the
    /// line's positionCount is kept equal to the array length.
    /// </summary>
    public void Initialize(int positionsCount,float _transitionTime)
    {
        this.positionsCount = positionsCount;
        lineRenderer.positionCount = positionsCount;
        previousPositions = new Vector3[positionsCount];
        nextPositions = new Vector3[positionsCount];
    }

    public void ActivateLine(Vector3 playerPosition)
    {
        for (int i = 0; i < positionsCount; i++)
        {
            lineRenderer.SetPosition(i, playerPosition);
            previousPositions[i] = playerPosition;
        }

        lineRenderer.enabled = true;
        isActive = true;
    }

    public void DeactivateLine()
    {
        lineRenderer.enabled = false;
        isActive = false;
    }

    public void RenderLine(Vector3[] newPositions)
    {
        for (int i = 0; i < positionsCount; i++)
        {
            // The start is read from the points actually drawn, not from the last targets, so an
            // interrupted transition carries on from where it stopped.
            previousPositions[i] = lineRenderer.GetPosition(i);
        }
        newPositions.CopyTo(nextPositions, 0);
        if (lerpLineCoroutine != null)
            StopCoroutine(lerpLineCoroutine);
        lerpLineCoroutine = StartCoroutine(LearpLineIE());
    }

    IEnumerator LearpLineIE()
    {
        float elapsedTime = 0;
        float smoothness = 0;
        while (elapsedTime < transitionTime)
        {
            elapsedTime += Time.deltaTime;
            // With transitionTime 0.02 and a 0.016 s frame, smoothness goes 0.8 and then 1.6;
            // Vector3.Lerp clamps at 1, so the last frame lands exactly on the targets.
            smoothness = elapsedTime / transitionTime;
            for (int i = 0; i < positionsCount; i++)
            {
                Vector3 nPosition = Vector3.Lerp(previousPositions[i], nextPositions[i], smoothness);
                lineRenderer.SetPosition(i, nPosition);
            }
            yield return null;
        }
    }
}
