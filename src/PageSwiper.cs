using System.Collections;
using UnityEngine;

/// <summary>
/// Drags the level pages sideways with the pointer; a release past a fifth of the page width
/// settles on the next or previous page, anything shorter goes back.
/// </summary>
public class PageSwiper : MonoBehaviour
{
    public int totalPages = 1;
    [SerializeField] private float percentThreshold = 0.2f;
    [SerializeField] private float easing = 0.3f;

    private int currentPage = 1;
    private float pageWidth;
    private Vector3 panelLocation;
    private Vector2 dragStart;

    private void Start()
    {
        panelLocation = transform.localPosition;
        pageWidth = GetComponent<RectTransform>().rect.width;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StopAllCoroutines();
            dragStart = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            transform.localPosition = panelLocation + new Vector3(Input.mousePosition.x - dragStart.x, 0, 0);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            float percentage = (dragStart.x - Input.mousePosition.x) / pageWidth;
            Vector3 newLocation = panelLocation;
            // Dragging left shows the next page, dragging right the previous one.
            if (percentage >= percentThreshold && currentPage < totalPages)
            {
                currentPage++;
                newLocation += new Vector3(-pageWidth, 0, 0);
            }
            else if (percentage <= -percentThreshold && currentPage > 1)
            {
                currentPage--;
                newLocation += new Vector3(pageWidth, 0, 0);
            }
            StartCoroutine(SmoothMove(transform.localPosition, newLocation, easing));
            panelLocation = newLocation;
        }
    }

    IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds)
    {
        float t = 0f;
        while (t <= 1.0f)
        {
            t += Time.deltaTime / seconds;
            transform.localPosition = Vector3.Lerp(startpos, endpos, t);
            yield return null;
        }
    }
}
