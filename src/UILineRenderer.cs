using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drawing mode's canvas: a touch that starts in its half of the screen draws a path of at most
/// MaxLength points; on release the path goes to the little drone's MoveOnPath.
/// </summary>
public class UILineRenderer : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public int MaxLength = 20;
    public bool rightAreaDraw = true;
    public MoveOnPath littleDrone;
    public List<Vector2> points = new List<Vector2>();

    private bool drawing;

    public void OnPointerDown(PointerEventData eventData)
    {
        bool inRightHalf = eventData.position.x >= Screen.width / 2f;
        drawing = inRightHalf == rightAreaDraw;
        if (drawing)
        {
            points.Clear();
            points.Add(eventData.position);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (drawing && points.Count < MaxLength)
        {
            points.Add(eventData.position);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!drawing)
        {
            return;
        }
        drawing = false;
        littleDrone.Move(points);
    }

    public void Reset()
    {
        drawing = false;
        points.Clear();
    }
}
