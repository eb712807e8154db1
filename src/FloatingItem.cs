/*
 * Idle animation for a pickup: an optional Y spin at 30 degrees per second times RotatingYSpeed, a
 * scale pulse, and a vertical bob measured from the local Y captured in Start.
 */
using UnityEngine;

public class FloatingItem : MonoBehaviour
{
    public bool PulsatingScale;
    public float PulstatingScaleSpeed = 1;

    public bool PulsatingPositionY;
    public float PulsationPositionYSpeed = 1;

    public bool RotatingY;
    public float RotatingYSpeed = 1;

    Transform cachedTransform;
    float baseY;

    void Start()
    {
        cachedTransform = transform;
        baseY = cachedTransform.localPosition.y;
    }

    void Update()
    {
        if (RotatingY)
        {
            cachedTransform.Rotate(Vector3.up, 30 * Time.deltaTime * RotatingYSpeed);
        }

        if (PulsatingScale)
        {
            // A sine in -1..1 maps to a scale of 0.9..1.3.
            float scale = (Mathf.Sin(Time.time * PulstatingScaleSpeed) + 1) * 0.2f + 0.9f;
            cachedTransform.localScale = new Vector3(scale, scale, scale);
        }

        if (PulsatingPositionY)
        {
            // The offset runs from 0 to 0.4 above baseY and never goes below it.
            float pos = (Mathf.Sin(Time.time * PulsationPositionYSpeed) + 1) * 0.2f;
            cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, baseY + pos, cachedTransform.localPosition.z);
        }
    }
}
