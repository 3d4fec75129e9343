using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


/// <summary>
/// This code changes the color of the Button text based on the interactable state.  Event
/// triggers are added so that the OnPointerUp and OnPointerDown actions can be
/// customized.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class ButtonTextHighlight : MonoBehaviour
{
    public Button button;
    public MaskableGraphic mg; //Button text graphic component
    public Color colorOff;
    public Color colorOn;

    void Start()
    {
        // The EventTrigger component is guaranteed by RequireComponent.
        var trigger = GetComponent<EventTrigger>();

        EventTrigger.Entry pointerDown = null;
        EventTrigger.Entry pointerUp = null;
        // Existing PointerDown/PointerUp entries are reused so that callbacks set up in the
        // Inspector keep working alongside the color change.
        foreach (var ee in trigger.triggers)
        {
            if (ee.eventID == EventTriggerType.PointerDown)
            {
                pointerDown = ee;
            }
            if (ee.eventID == EventTriggerType.PointerUp)
            {
                pointerUp = ee;
            }
        }

        // Missing entries are created so that both colors always get applied.
        if (pointerDown == null)
        {
            pointerDown = new EventTrigger.Entry();
            pointerDown.eventID = EventTriggerType.PointerDown;
            trigger.triggers.Add(pointerDown);
        }
        if (pointerUp == null)
        {
            pointerUp = new EventTrigger.Entry();
            pointerUp.eventID = EventTriggerType.PointerUp;
            trigger.triggers.Add(pointerUp);
        }

        // Listeners are added at runtime, on top of any already in the entry. They are not saved
        // with the scene.
        pointerDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        pointerUp.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
    }

    /// <summary>
    /// While the pointer is held down on an interactable button, the label shows colorOn. It
    /// reverts to colorOff on release.
    /// </summary>
    public void OnPointerDownDelegate(PointerEventData eventData)
    {
        if (button.interactable)
        {
            mg.color = colorOn;
        }
    }

    public void OnPointerUpDelegate(PointerEventData eventData)
    {
        mg.color = colorOff;
    }
}
