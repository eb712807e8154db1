/*
 * The shared base for scene objects that barrels and other triggers can activate through a single
 * call.
 */
using UnityEngine;

public abstract class InteractiveElement : MonoBehaviour
{
    public abstract void TriggerInteraction();
}
