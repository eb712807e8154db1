/*
 * Runs the in-level UI: it shows one of five panels, wires button callbacks in code, and reports
 * results when a level ends. Victory fills in stars, health, time and collected counts, adds
 * collected stars to Params.Money and marks the level complete, while Defeat hides the joysticks.
 * Restart and next-level requests store a build index in level and show the loading panel, and
 * Update performs the load. Pausing lowers Time.timeScale, and RestartLevel and MainMenu call
 * Unpause first so the lowered scale does not carry into the next scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIElementsGame : MonoBehaviourSingleton<UIElementsGame>
{
    public UIPanel PanelGameplay;
    public UIPanel PanelPause;
    public UIPanel PanelVictory;
    public UIPanel PanelDefeat;
    public UIPanel PanelLoading;
	public List<UIPanel> Panels;
	
	public UISlider SliderHitPoints;
    public UIButton ButtonSoundControl;
	public UIButton ButtonPause;
    public UIButton ButtonGrenade;
    public UIButton ButtonJump;


	public UIButton ButtonMainMenuPause;
	public UIButton ButtonRestartPause;
	public UIButton ButtonContinue;

	public List<UISprite> SpritesStars;
	public UILabel LabelLife;
	public UILabel LabelTime;
	public UILabel LabelBonus;
	public UILabel LabelBracelet;

	public UIButton ButtonEveryplayVictory;
	public UIButton ButtonFacebookVictory;
	public UIButton ButtonMainMenuVictory;
	public UIButton ButtonRestartVictory;
    public UIButton ButtonNext;

	public UIButton ButtonEveryplayDefeat;
	public UIButton ButtonFacebookDefeat;
    public UIButton ButtonSelectLevel;
	public UIButton ButtonMainMenuDefeat;
	public UIButton ButtonRestartDefeat;
    public GameObject JoystickShoot;
    public GameObject JoystickDirection;
    public GameObject EndGamePanel;
    public UIButton ButtonPlayAgain;

	private int level;

	/// <summary>
	/// Sound state is refreshed and each button gets its handler here; OnDisable removes the same
	/// set.
	/// </summary>
	void OnEnable()
	{
        Params.SoundEnabled = Params.SoundEnabled;
        Params.OnSoundValueChanged += SoundButtonStateChanger;
        SoundButtonStateChanger(Params.SoundEnabled);

		ButtonEveryplayDefeat.onClick.Add (new EventDelegate (Everyplay));
		ButtonEveryplayVictory.onClick.Add (new EventDelegate (Everyplay));
		
		ButtonFacebookDefeat.onClick.Add (new EventDelegate (Facebook));
		ButtonFacebookVictory.onClick.Add (new EventDelegate (Facebook));
		
        ButtonSoundControl.onClick.Add (new EventDelegate (SoundControl));
        
        ButtonPause.onClick.Add (new EventDelegate (Pause));
        
		ButtonMainMenuPause.onClick.Add (new EventDelegate (MainMenu));
		ButtonRestartPause.onClick.Add (new EventDelegate (RestartLevel));
		ButtonContinue.onClick.Add (new EventDelegate (Unpause));

		ButtonMainMenuVictory.onClick.Add (new EventDelegate (MainMenu));
        ButtonRestartVictory.onClick.Add(new EventDelegate(RestartLevel));
        ButtonNext.onClick.Add(new EventDelegate(NextLevel));
        ButtonPlayAgain.onClick.Add(new EventDelegate(NextLevel));
        
        ButtonSelectLevel.onClick.Add(new EventDelegate(LevelSelection));
        ButtonMainMenuDefeat.onClick.Add (new EventDelegate (MainMenu));
		ButtonRestartDefeat.onClick.Add (new EventDelegate (RestartLevel));
	}

	void OnDisable()
	{
        Params.OnSoundValueChanged -= SoundButtonStateChanger;

		ButtonEveryplayDefeat.onClick.Remove (new EventDelegate (Everyplay));
		ButtonEveryplayVictory.onClick.Remove (new EventDelegate (Everyplay));
		
		ButtonFacebookDefeat.onClick.Remove (new EventDelegate (Facebook));
		ButtonFacebookVictory.onClick.Remove (new EventDelegate (Facebook));
		
		ButtonSoundControl.onClick.Remove (new EventDelegate (SoundControl));
		
        ButtonPause.onClick.Remove (new EventDelegate (Pause));
        
		ButtonMainMenuPause.onClick.Remove (new EventDelegate (MainMenu));
		ButtonRestartPause.onClick.Remove (new EventDelegate (RestartLevel));
		ButtonContinue.onClick.Remove (new EventDelegate (Unpause));

		ButtonMainMenuVictory.onClick.Remove (new EventDelegate (MainMenu));
        ButtonRestartVictory.onClick.Remove(new EventDelegate(RestartLevel));
        ButtonNext.onClick.Remove(new EventDelegate(NextLevel));
        ButtonPlayAgain.onClick.Remove(new EventDelegate(NextLevel));

        ButtonSelectLevel.onClick.Remove(new EventDelegate(LevelSelection));
        ButtonMainMenuDefeat.onClick.Remove (new EventDelegate (MainMenu));
		ButtonRestartDefeat.onClick.Remove (new EventDelegate (RestartLevel));
	}

	void Awake()
	{
		// Built here so ActivatePanel can use it from Start; any serialized contents of Panels are
		// replaced.
		Panels = new List<UIPanel>{PanelGameplay, PanelPause, PanelVictory, PanelDefeat, PanelLoading};
	}

	/// <summary>
	/// Opens on the gameplay panel and starts recording if a recorder instance exists.
	/// </summary>
	void Start () 
	{
		ActivatePanel(PanelGameplay);

		if (EveryplayController.Instance != null)
			EveryplayController.Instance.Record();
	}

	void ActivatePanel(UIPanel panel)
	{
		for (int i = 0; i < Panels.Count; i++)
		{
			NGUITools.SetActive(Panels[i].gameObject, Panels[i] == panel);
		}
	}


	public void Victory ()
	{
	    if (EveryplayController.Instance != null)
            EveryplayController.Instance.Stop();
        
        // Scene "30" is treated as the final level: Next is hidden, and the end-game panel and
        // Play Again appear. Play Again runs NextLevel, which wraps to level 1.
        if (Application.loadedLevelName == "30")
        {
            ButtonNext.gameObject.SetActive(false);
            EndGamePanel.SetActive(true);
            ButtonPlayAgain.gameObject.SetActive(true);
        }

		ActivatePanel(PanelVictory);
        // The scene name must be an integer string, since it is parsed here and again for
        // LevelComplete.
        GPGSCtrl.Send(Convert.ToInt32(Application.loadedLevelName), GameplayController.Instance.Playtime);
       
        // Stars scale collected over spawned points to the range 0..3, rounded and clamped to
        // 1..3; e.g. 7 of 10 gives 2.1, so 2 stars, and 0 collected still gives 1. SpritesStars
        // needs at least three entries.
        HighlightStars(Mathf.Clamp(Mathf.RoundToInt(3.0f / ItemsCollector.get.SpawnedPoints * PlayerController.Instance.CollectedStars), 1, 3));
        // Health as a whole percentage of MaxHealth, truncated toward zero.
        LabelLife.text = ((int)((PlayerController.Instance.Health / PlayerController.Instance.MaxHealth) * 100)).ToString();
        float time= GameplayController.Instance.Playtime;
		// Minutes wrap at 60 and hours are dropped, e.g. 3725 seconds shows "02 : 05".
		LabelTime.text = string.Format("{0:00} : {1:00}", (int)(time / 60) % 60, (int)(time % 60));
        LabelBracelet.text = PlayerController.Instance.CollectedStars + " : " + ItemsCollector.get.SpawnedPoints;

		// Each collected star adds one unit of menu money.
		Params.Money += PlayerController.Instance.CollectedStars;
        Params.LevelComplete(Convert.ToInt32(Application.loadedLevelName));
	}

	public void Defeat ()
	{
        if (EveryplayController.Instance != null)
            EveryplayController.Instance.Stop();

		ActivatePanel(PanelDefeat);
        DisableControls();
	}

	/// <summary>
	/// Sets the first amount sprites to the lit sprite; sprites beyond amount are left as they are.
	/// </summary>
	public void HighlightStars(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			SpritesStars[i].spriteName = "level_star1";
		}
	}

    public void DisableControls()
    {
        JoystickDirection.SetActive(false);
        JoystickShoot.SetActive(false);
    }

    /// <summary>
    /// While level is non-zero, loads that build index each frame until the scene changes; 0 means
    /// nothing is pending.
    /// </summary>
    void Update()
    {
        if (level > 0)
        {
            Application.LoadLevel(level);
        }
    }

    /// <summary>
    /// Unpause restores timeScale before the reload, and the current build index is stored for
    /// Update to load.
    /// </summary>
    public void RestartLevel()
    {
        if (EveryplayController.Instance != null)
            EveryplayController.Instance.Stop();

        Unpause();
        level = Application.loadedLevel;
        ActivatePanel(PanelLoading);
    }

    /// <summary>
    /// The next scene is the current build index plus one, e.g. 12 gives 13, loaded by Update.
    /// </summary>
    public void NextLevel()
    {
        // Level 30 wraps to level 1.
        level = Application.loadedLevel % 30 + 1;
        ActivatePanel(PanelLoading);
    }

	public void MainMenu()
	{
        if (EveryplayController.Instance != null)
            EveryplayController.Instance.Stop();

        Unpause();
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Sets the flag Menu.Start reads, so the menu opens on level selection.
	/// </summary>
	public void LevelSelection()
	{
	    Params.LevelSelection = true;
		Application.LoadLevel("Menu");
	}

	/// <summary>
	/// Time.timeScale is set near zero rather than to zero, so scaled motion effectively stops
	/// while GameplayController is flagged as paused.
	/// </summary>
	public void Pause ()
	{
        if (EveryplayController.Instance != null)
		    EveryplayController.Instance.Pause();
		
        ActivatePanel(PanelPause);
		GameplayController.Instance.Pause = true;
		Time.timeScale = 0.00001f;
	}

	public void Unpause ()
	{
		ActivatePanel(PanelGameplay);
		GameplayController.Instance.Pause = false;
		Time.timeScale = 1.0f;

        if (EveryplayController.Instance != null)
            EveryplayController.Instance.Resume();
	}

	/// <summary>
	/// Replays the recording only when Params.IsRecordGameplay is set.
	/// </summary>
	public void Everyplay ()
	{
		if (Params.IsRecordGameplay)
		{
			EveryplayController.Instance.Play ();
		}
	}

	public void Facebook ()
	{
		// Posting waits for the session-opened event; removing Post first keeps one handler
		// however often the button is tapped.
		FacebookManager.sessionOpenedEvent -= Post;
		FacebookManager.sessionOpenedEvent += Post;
		
		// After init and login, Post runs when the session-opened event fires.
		FacebookAndroid.init(false);
        FacebookAndroid.login();
	}

	/// <summary>
	/// Shows the share dialog only with a valid session, then unsubscribes; if the session is not
	/// valid, the handler stays subscribed for the next session-opened event.
	/// </summary>
	void Post()
	{
		if (FacebookAndroid.isSessionValid())
		{
			string method = "stream.publish";
			var parameters = new Dictionary<string, string>();
			parameters.Add("link", "https://play.google.com/store/apps/details?id=com.example.escapegame");
			parameters.Add("picture", "http://images.example/share/promo.jpg");
			parameters.Add("name", "Download now for free!");
			parameters.Add("caption", "");
			parameters.Add("description", "");
			FacebookAndroid.showDialog(method, parameters); 
			FacebookManager.sessionOpenedEvent -= Post;
		}
	}

    /// <summary>
    /// Toggles sound and mutes or unmutes all audio through AudioListener.volume; the button sprite
    /// follows through SoundButtonStateChanger, subscribed in OnEnable, when Params raises
    /// OnSoundValueChanged.
    /// </summary>
    public void SoundControl()
    {
        Params.SoundEnabled = !Params.SoundEnabled;
        AudioListener.volume = Params.SoundEnabled ? 1 : 0;
    }

    public void SoundButtonStateChanger(bool state)
    {
        Helpers.ChangeSoundButtonState(ButtonSoundControl, state);
    }
}
