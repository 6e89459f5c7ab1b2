/*
 * Tags a child object with the CanvasType that CanvasManager switches by.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    public CanvasType canvasType;
}
