using System.Collections;
using UnityEngine;

/// <summary>
/// Hint overlay with two text lines and an optional arrow; hidden on load.
/// </summary>
public class UIMessage : MonoBehaviourSingleton<UIMessage>
{
    public GameObject Sprite;
    public UILabel Label1;
    public UILabel Label2;

    [SerializeField]
    private UIPanel panel;

    void Awake()
    {
        panel.gameObject.SetActive(false);
    }

    public void ShowMessage(string text1, string text2, bool showArrow, bool fadeOut)
    {
        // Null or empty text keeps the label's previous text, which the two-argument overload
        // relies on to reshow the last message.
        if (!string.IsNullOrEmpty(text1))
        {
            Label1.text = text1;
        }
        if (!string.IsNullOrEmpty(text2))
        {
            Label2.text = text2;
        }
        panel.gameObject.SetActive(true);
        Sprite.SetActive(showArrow);

        if (fadeOut)
		{
		   // Each call starts a new fade without stopping earlier ones, so overlapping fades can
		   // hide the panel early.
		   StartCoroutine(FadeOut());
		}
    }

    public void ShowMessage(bool showArrow, bool fadeOut)
    {
        ShowMessage(string.Empty, string.Empty, showArrow, fadeOut);
    }

    IEnumerator FadeOut()
    {
		// Message stays fully visible for 3 s, then fades from alpha 1 to 0 over about 1 s of
		// scaled time.
		yield return new WaitForSeconds (3.0f);

        var alpha = (float)1;
        while (alpha > 0)
        {
            alpha -= Time.deltaTime;
            panel.alpha = alpha;
            yield return null;
        }
        // Alpha is left at or below 0 here; the next ShowMessage activates the panel without
        // restoring it.
        panel.gameObject.SetActive(false);
    }
}
