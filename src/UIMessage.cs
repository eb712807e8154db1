/*
 * Shows a one-panel message with two labels and an optional arrow sprite, and hides the panel at
 * start. A message can fade out on its own after a delay, and showing a new message cancels a
 * running fade.
 */
using System.Collections;
using UnityEngine;

public class UIMessage : MonoBehaviourSingleton<UIMessage>
{
    public GameObject Sprite;
    public UILabel Label1;
    public UILabel Label2;

    [SerializeField]
    private UIPanel panel;

    private IEnumerator fadeOutRoutine;

    void Awake()
    {
        panel.gameObject.SetActive(false);
    }

    public void ShowMessage(string text1, string text2, bool showArrow, bool fadeOut)
    {
        // Null or empty text keeps the label's previous text, so the two-argument overload
        // re-shows the last message.
        if (!string.IsNullOrEmpty(text1))
        {
            Label1.text = text1;
        }
        if (!string.IsNullOrEmpty(text2))
        {
            Label2.text = text2;
        }
        panel.alpha = 1;
        panel.gameObject.SetActive(true);
        Sprite.SetActive(showArrow);

        // A fade started for an earlier message must not hide this one.
        if (fadeOutRoutine != null)
        {
            StopCoroutine(fadeOutRoutine);
        }
        if (fadeOut)
		{
		   fadeOutRoutine = FadeOut();
		   StartCoroutine(fadeOutRoutine);
		}
    }

    public void ShowMessage(bool showArrow, bool fadeOut)
    {
        ShowMessage(string.Empty, string.Empty, showArrow, fadeOut);
    }

    /// <summary>
    /// Waits three seconds, then lowers alpha by deltaTime each frame, taking about one second to
    /// reach zero, and hides the panel. Both the wait and the fade follow Time.timeScale.
    /// </summary>
    IEnumerator FadeOut()
    {
		yield return new WaitForSeconds (3.0f);

        float alpha = 1;
        while (alpha > 0)
        {
            alpha -= Time.deltaTime;
            panel.alpha = alpha;
            yield return null;
        }
        panel.gameObject.SetActive(false);
    }
}
