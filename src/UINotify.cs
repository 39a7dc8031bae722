/*
 * Keeps one combined delegate per UIEvent; SendNotification calls each listener added for that
 * event, in the order added, and does nothing for an event with none.
 */
using System;

public enum UIEvent
{
    UpdateWarShipHp
}

/// <summary>
/// Sends game events to the UI listeners added for them.
/// </summary>
public class UINotify : Singleton<UINotify>
{
    private Map<UIEvent, Action<object>> listeners = new Map<UIEvent, Action<object>>();

    public void AddListener(UIEvent uiEvent, Action<object> listener)
    {
        listeners.TryGetValue(uiEvent, out Action<object> added);
        // With no entry, added stays null, and null + listener is the listener alone.
        listeners[uiEvent] = added + listener;
    }

    public void SendNotification(UIEvent uiEvent, object data)
    {
        if (listeners.TryGetValue(uiEvent, out Action<object> listener))
        {
            listener(data);
        }
    }
}
