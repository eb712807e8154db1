/*
 * Slides and fades two background textures in turn, choosing a new random texture for the hidden
 * one each cycle. Awake makes the two position tweens mirror images between zero and a computed
 * offset, and IsFirst records which half of the cycle is running. OnMoveEnd and OnAlphaEnd
 * alternate, each picking the next tween from IsFirst.
 */
using UnityEngine;

public class BackgroundAnimator : MonoBehaviour
{
    public Transform LeftAnchor;

    public float Delta;

    public TweenPosition FirstPositionTween;

    public TweenPosition SecondPositionTween;

    public TweenAlpha FirstAlphaTween;

    public TweenAlpha SecondAlphaTween;

    public UITexture FirstBackground;

    public UITexture SecondBackground;

    public bool IsFirst;

    public Texture[] Textures;

    public void Awake()
    {
        // Delta compares twice the left anchor's offset with 960; for example, an anchor x of -600
        // gives |1200 - 960| = 240.
        Delta = Mathf.Abs(Mathf.Abs(LeftAnchor.localPosition.x * 2) - 960);

        // The first tween slides from 0 to -Delta and the second slides back from -Delta to 0.
        SecondPositionTween.to = FirstPositionTween.from = new Vector3(0, 0, 0);
        SecondPositionTween.from = FirstPositionTween.to = new Vector3(-Delta, 0, 0);

        FirstPositionTween.ResetToBeginning();
        SecondPositionTween.ResetToBeginning();

        IsFirst = true;
    }

    public void Start()
    {
        RefreshFirstMove();
    }

    public void RefreshFirstMove()
    {
        FirstPositionTween.PlayForward();
    }

    public void RefreshSecondMove()
    {
        SecondPositionTween.PlayForward();
    }

    public void OnMoveEnd()
    {
        if (IsFirst)
        {
            FirstAlphaTween.PlayForward();

            Texture random = null;

            do
            {
                // Textures must hold at least one entry other than the texture now shown, or this
                // draw keeps repeating.
                random = Textures[Random.Range(0, Textures.Length)];
            } while (random == FirstBackground.mainTexture);

            SecondBackground.mainTexture = random;


            SecondPositionTween.ResetToBeginning();
            SecondAlphaTween.PlayForward();

            IsFirst = false;
        }
        else
        {
            FirstPositionTween.ResetToBeginning();

            Texture random = null;

            do
            {
                random = Textures[Random.Range(0, Textures.Length)];
            } while (random == SecondBackground.mainTexture);

            FirstBackground.mainTexture = random;

            FirstAlphaTween.PlayReverse();
            SecondAlphaTween.PlayReverse();

            IsFirst = true;
        }
    }

    public void OnAlphaEnd()
    {

        if (IsFirst)
        {
            RefreshFirstMove();
        }
        else
        {
            RefreshSecondMove();
        }
    }
}
