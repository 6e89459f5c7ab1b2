/*
 * Shows and hides child canvases by their CanvasType tag. Awake gathers the CanvasControllers
 * under this object, hides them, then shows the inspector-set initial types plus Universal.
 * SwitchCanvas and SwitchCanvases first hide every controller recorded in lastActiveCanvases, then
 * show the matching controllers and append them to that list, so each switch turns off what
 * earlier switches turned on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CanvasManager : MonoBehaviour
{
    List<CanvasController> canvasControllerList = new List<CanvasController>();
    /// <summary>
    /// Controllers shown by earlier switches; the next switch hides each of them before showing its
    /// own.
    /// </summary>
    List<CanvasController> lastActiveCanvases = new List<CanvasController>();

    [SerializeField] private List<CanvasType> initialCanvasTypes;

    private void Awake()
    {
        // Universal is appended to the inspector list, so it is shown alongside whatever initial
        // types are configured.
        initialCanvasTypes.Add(CanvasType.Universal);
        // GetComponentsInChildren without includeInactive skips controllers on inactive objects,
        // so those must start active to be managed here.
        canvasControllerList = GetComponentsInChildren<CanvasController>().ToList(); // Assign list of canvas controllers
        canvasControllerList.ForEach(x => x.gameObject.SetActive(false)); // Turn off all of them

        SwitchCanvases(initialCanvasTypes); // switch to the initial canvases
    }

    public void CloseCanvas(CanvasType _type)
    {
        canvasControllerList.Find(x => x.canvasType == _type).gameObject.SetActive(false);
    }

    public void SwitchCanvas(CanvasType _type) // switch to desired canvas and turn last one off
    {
        if(lastActiveCanvases != null)
        {
            foreach(var canvas in lastActiveCanvases)
            {
                canvas.gameObject.SetActive(false);
            }
        }

        // Find returns only the first controller with this type; any others sharing the type stay
        // hidden.
        CanvasController canvasController = canvasControllerList.Find(x => x.canvasType == _type);
        if (canvasController != null)
        {
            canvasController.gameObject.SetActive(true);
            lastActiveCanvases.Add(canvasController);
        }
        else
        {
            Debug.LogWarning("Desired Canvas not found. Issue occured in CanvasManager.SwitchCanvas(CanvasType _type) method ");
        }
    }

    public void SwitchCanvases(List<CanvasType> _types) // switch to desired canvas and turn last one off
    {
        if (lastActiveCanvases != null)
        {
            foreach (var canvas in lastActiveCanvases)
            {
                canvas.gameObject.SetActive(false);
            }
        }

        List<CanvasController> activeCanvases = new List<CanvasController>();
        // Every controller matching each type is collected, unlike SwitchCanvas, which takes only
        // the first match.
        foreach (CanvasType type in _types)
        {
            for (int i = 0; i < canvasControllerList.Count; i++)
            {
                if (canvasControllerList[i].canvasType == type)
                {
                    activeCanvases.Add(canvasControllerList[i]);
                }
            }

            // This lookup only checks that at least one controller has the type; the loop below
            // runs over activeCanvases, which holds the matches for this type and for every
            // earlier type in the same call.
            CanvasController canvasController = canvasControllerList.Find(x => x.canvasType == type);
            if (canvasController != null)
            {
                for (int i = 0; i < activeCanvases.Count; i++)
                {
                    activeCanvases[i].gameObject.SetActive(true);
                    lastActiveCanvases.Add(activeCanvases[i]);
                }
            }
            else
            {
                Debug.LogWarning($"Desired Canvas not found: {canvasController}. Issue occured in CanvasManager.SwitchCanvas(CanvasType _type) method ");
            }
        }
    }
}
