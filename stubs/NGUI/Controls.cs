// Stand-in for NGUI's controls (UIButton, UIToggle, UIEventTrigger, UIGrid, UICenterOnChild, TypewriterEffect): the host sends OnClick/OnPress messages to them.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite;

    /// <summary>
    /// Runs onClick even on a disabled button and restores the previous current; NGUI checks
    /// isEnabled and resets current to null.
    /// </summary>
    void OnClick()
    {
        UIButton previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int group;
    public bool startsActive;
    private bool state;

    void Start()
    {
        if (startsActive)
        {
            value = true;
        }
    }

    public bool value
    {
        get
        {
            return state;
        }
        set
        {
            if (state == value)
            {
                return;
            }
            if (value && group != 0)
            {
                foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
                {
                    if (other != this && other.group == group)
                    {
                        other.value = false;
                    }
                }
            }
            state = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    void OnClick()
    {
        if (group == 0 || !value)
        {
            value = !value;
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            EventDelegate.Execute(onPress);
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(index++ * cellWidth, 0, 0);
            }
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public GameObject centeredObject;
    public OnCenterCallback onCenter;

    /// <summary>
    /// Centers at once; NGUI's version springs the scroll view toward the target.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(centeredObject);
        }
    }
}

public class TypewriterEffect : MonoBehaviour
{
    public int ResetCount;

    /// <summary>
    /// Only counts calls; NGUI's effect restarts typing out its label.
    /// </summary>
    public void ResetToBeginning()
    {
        ResetCount++;
    }
}
