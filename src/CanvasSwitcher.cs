/*
 * Lets a UI Button switch canvases: on click it hands its configured types, with Universal
 * appended in Start, to the CanvasManager on a parent object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CanvasSwitcher : MonoBehaviour
{
    public List<CanvasType> desiredCanvasTypes;

    private Button menuButton;
    CanvasManager canvasManager;

    private void Start()
    {
        desiredCanvasTypes.Add(CanvasType.Universal);
        menuButton = GetComponent<Button>();
        menuButton.onClick.AddListener(OnButtonClicked);
        canvasManager = GetComponentInParent<CanvasManager>();
    }

    private void OnButtonClicked()
    {
        canvasManager.SwitchCanvases(desiredCanvasTypes);
    }
}
