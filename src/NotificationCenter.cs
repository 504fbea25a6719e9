/*
 * Keeps, for each event name, a list of observers in the order they were added; Post calls each
 * one with the name and the data. The single shared Instance is created on first use.
 */
using System.Collections.Generic;

/// <summary>Named events: observers added under a name are called with each post of it.</summary>
public class NotificationCenter
{
    public delegate void Observer(string eventName, object data);

    private static NotificationCenter instance;
    public static NotificationCenter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationCenter();
            }
            return instance;
        }
    }

    private readonly Dictionary<string, List<Observer>> observers = new Dictionary<string, List<Observer>>();

    public void AddObserver(string eventName, Observer observer)
    {
        if (!observers.ContainsKey(eventName))
        {
            observers[eventName] = new List<Observer>();
        }
        // Adding the same observer twice makes it run twice per post.
        observers[eventName].Add(observer);
    }

    public void RemoveObserver(string eventName)
    {
        // This drops every observer registered under the name, not just one.
        observers.Remove(eventName);
    }

    public void Post(string eventName, object data)
    {
        List<Observer> list;
        if (observers.TryGetValue(eventName, out list))
        {
            // Posting works on a copy of the list, so an observer added during a post waits for
            // the next one.
            foreach (Observer observer in list.ToArray())
            {
                observer(eventName, data);
            }
        }
    }
}
