/*
 * Holds a whole-number value clamped to ±maxValue, copies it into a child Text when there is one,
 * and fires onValueChanged only when the clamped value actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>A trim bar of maxValue steps each way.</summary>
public class Seekbar : MonoBehaviour
{
    public int maxValue = 10;
    public UnityEvent<int> onValueChanged = new UnityEvent<int>();

    private int currentValue;

    public int CurrentValue
    {
        get { return currentValue; }
        set
        {
            // With maxValue 10, setting 15 stores 10; setting 15 again changes nothing and fires
            // no event.
            int newValue = Math.Max(-maxValue, Math.Min(maxValue, value));
            if (newValue == currentValue)
            {
                return;
            }
            currentValue = newValue;
            Text text = GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = currentValue.ToString();
            }
            onValueChanged.Invoke(currentValue);
        }
    }
}
