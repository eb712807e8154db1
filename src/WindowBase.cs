/*
 * Base for UI windows: Show and Hide toggle the object, then call the overridable OnShow and
 * OnHide hooks.
 */
using UnityEngine;

public class WindowBase : MonoBehaviour 
{
    public EWindowType Type;

    public void Show()
    {
        gameObject.SetActive(true);
        OnShow();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        OnHide();
    }

    public virtual void OnShow() { }
    public virtual void OnHide() { }
}
