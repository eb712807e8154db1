/*
 * At startup, creates one button per level under this object, stopping at the first inaccessible
 * level, and registers each button with the Menu singleton so that clicking it calls LoadLevel.
 */
using UnityEngine;

public class AutofillSelection : MonoBehaviour
{
	public GameObject	Prefab;
	public int			Levels;
	public UIGrid		Grid;

	Transform			cachedTransform;

	void Awake ()
	{
		cachedTransform = transform;
	}

	void OnEnable ()
	{
		Grid.enabled = true;
	}

	void Start () {
		for (int i = 0; i < Levels; i++) 
		{
			// Levels are numbered from 1, so index i checks level i + 1. With Levels 10 and only
			// levels 1 to 3 open, exactly three buttons are made.
			if (!Params.IsLevelAccessible(i + 1)) 
			{
				break;
			}

			string text = (i + 1).ToString();
			GameObject game = (GameObject) Instantiate(Prefab);
			Transform t = game.transform;
			t.parent = cachedTransform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			game.name = text;
			t.FindChild("Label").GetComponent<UILabel>().text = text;
			t.GetComponent<UIButton>().onClick.Add(new EventDelegate(MonoBehaviourSingleton<Menu>.Instance.LoadLevel));
			MonoBehaviourSingleton<Menu>.Instance.LevelButtons.Add(t);
		}
	}
}
