using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A touch stick: the touch's offset from the stick's centre over half its size, at most 1
/// long, is InputVector.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public RectTransform handle;
    public bool touchable = true;
    /// <summary>Whether y goes back to 0 on release; a throttle stick stays where it was let go.</summary>
    public bool bounceVertical = true;

    private Vector2 inputVector = Vector2.zero;

    public Vector2 InputVector
    {
        get { return inputVector; }
        set
        {
            inputVector = value;
            if (handle != null)
            {
                Vector2 half = ((RectTransform)transform).sizeDelta / 2;
                handle.anchoredPosition = half + new Vector2(value.x * half.x, value.y * half.y);
            }
        }
    }

    public float Horizontal()
    {
        return inputVector.x;
    }

    public float Vertical()
    {
        return inputVector.y;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!touchable)
        {
            return;
        }
        RectTransform rect = (RectTransform)transform;
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out local);
        Vector2 input = new Vector2(local.x / (rect.sizeDelta.x / 2), local.y / (rect.sizeDelta.y / 2));
        InputVector = input.magnitude > 1 ? input.normalized : input;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!touchable)
        {
            return;
        }
        InputVector = new Vector2(0, bounceVertical ? 0 : inputVector.y);
    }
}
