/*
 * Switches UI windows behind a full-screen fade, or loads a scene for gameplay. StartFadeTo
 * records the target state and fades in over 0.5 s. When that finishes, ShowFadeComplete hides the
 * current window and either loads StartingLocation or shows the next window and fades out, after
 * which HideFadeComplete deactivates the fade. CachedWindows is built in Start and must hold every
 * state that is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowsController : MonoBehaviourSingleton<WindowsController> 
{
    [SerializeField]
    private EWindowType GameState = EWindowType.NONE;

    [SerializeField]
    private EWindowType NextState = EWindowType.NONE;

    public bool IsNeedDeleteSaves = false;

    [ContextMenu("Find Windows")]
    public void FindWindows()
    {
        // Fills InitWindows from the children through the component's context menu.
        InitWindows = GetComponentsInChildren<WindowBase>();
    }

    public WindowBase[] InitWindows;

    public Dictionary<EWindowType, WindowBase> CachedWindows;

    public GameObject Fade;

	public TweenAlpha FadeTween;

    public string StartingLocation;

    

    public void Awake()
    {
        if (IsNeedDeleteSaves)
        {
            // When IsNeedDeleteSaves is ticked, all saved PlayerPrefs are wiped on each Awake.
            PlayerPrefs.DeleteAll();
        }
    }

	// Use this for initialization
	void Start () 
	{
        Fade.SetActive(true);

        CachedWindows = new Dictionary<EWindowType, WindowBase>();

        for (int i = 0; i < InitWindows.Length; i++)
        {
            // For duplicate window types, the first window is kept; later ones are logged and only
            // hidden.
            if (!CachedWindows.ContainsKey(InitWindows[i].Type))
            {
                CachedWindows.Add(InitWindows[i].Type, InitWindows[i]);
            }
            else
            {
                Debug.LogWarning("Дубликат окна " + InitWindows[i].Type);
            }

            InitWindows[i].Hide();
        }

        // Start goes straight to the main menu through the finish handler with the fade already
        // active.
        NextState = EWindowType.MAIN_MENU;

        ShowFadeComplete();
	}

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void HideFadeComplete()
    {
        Fade.SetActive(false);
    }

    public void ShowFadeComplete()
    {
        if (GameState != EWindowType.NONE && CachedWindows.ContainsKey(GameState))
        {
            CachedWindows[GameState].Hide();
        }

        // GAME has no window: the scene named StartingLocation is loaded instead, and no fade-out
        // starts here.
        if (NextState == EWindowType.GAME)
        {
            Application.LoadLevel(StartingLocation);
            return;
        }

        GameState = NextState;
        // Throws if no window of NextState was cached.
        CachedWindows[GameState].Show();

        FadeTween = TweenAlpha.Begin(Fade, 0.5f, 0);
        FadeTween.eventReceiver = this.gameObject;
        // The tween invokes this method by name on eventReceiver when it finishes.
        FadeTween.callWhenFinished = "HideFadeComplete";
    }

    public void StartFadeTo(EWindowType _state)
    {
        NextState = _state;

        Fade.SetActive(true);

        FadeTween = TweenAlpha.Begin(Fade, 0.5f, 1);
        FadeTween.eventReceiver = this.gameObject;
        FadeTween.callWhenFinished = "ShowFadeComplete";
    }

    public void StartLocation(string _name)
    {
        StartingLocation = _name;
        StartFadeTo(EWindowType.GAME);
    }

    public void OnApplicationQuit()
    {
    }
}
