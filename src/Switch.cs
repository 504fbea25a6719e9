/*
 * A tap inverts isOn, moves the knob to match, then hands the new value to onValueChanged
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>An on/off switch: a tap flips it, moves its knob and tells onValueChanged.</summary>
public class Switch : MonoBehaviour, IPointerClickHandler
{
    public bool isOn;
    public RectTransform knob;
    public float knobOffset = 20;
    public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

    /// <summary>
    /// Setting isOn directly neither moves the knob nor notifies listeners; call this afterwards to
    /// bring the knob in line.
    /// </summary>
    public void UpdatePosition()
    {
        if (knob != null)
        {
            // With knobOffset 20, the knob sits at x 20 when on and at -20 when off; y stays 0.
            knob.anchoredPosition = new Vector2(isOn ? knobOffset : -knobOffset, 0);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        isOn = !isOn;
        UpdatePosition();
        onValueChanged.Invoke(isOn);
    }
}
