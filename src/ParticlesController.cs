/*
 * Keeps a static name-to-prefab map of effects, built in Awake from InitEffects, and spawns copies
 * by name. For a repeated name, the first prefab is kept. Static callers such as GrenadeController
 * depend on Awake having filled CachedEffects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesController : MonoBehaviourSingleton<ParticlesController>
{
    #region FIELDS

    public GameObject[] InitEffects;

    public static Dictionary<string, GameObject> CachedEffects;

    #endregion

    #region PUBLIC_METHODS

    public void Awake()
    {
        CachedEffects = new Dictionary<string, GameObject>();

        for (int i = 0; i < InitEffects.Length; i++)
        {
            if (!CachedEffects.ContainsKey(InitEffects[i].name))
            {
                CachedEffects.Add(InitEffects[i].name, InitEffects[i]);
            }
        }
    }

    public static void CreateEffectByPoint(RaycastHit _hit, bool _blood = false)
    {
		// A hit object named like Wall=Sparks yields Sparks; a name without '=' spawns nothing
		// unless blood is requested.
		string[] _objectName = _hit.transform.name.Split ('=');
        string _effectName = string.Empty;

        if (_blood)
        {
		    _effectName = "Blood";
        }
        else
        {
            if (_objectName.Length > 1)
            {
                _effectName = _objectName[1];
            }
            else
            {
                return;
            }
        }


        // The effect name must be a key of CachedEffects; the copy is positioned and oriented
        // along the hit normal before being activated.
        GameObject _effect = (GameObject)GameObject.Instantiate(CachedEffects[_effectName]);
        _effect.transform.position = _hit.point;
        _effect.transform.forward = _hit.normal;
        _effect.SetActive(true);
    }

    public static void CreateEffectByName(string _name, Vector3 _point)
    {
        GameObject _effect = (GameObject)GameObject.Instantiate(CachedEffects[_name]);
        _effect.transform.position = _point;
        _effect.SetActive(true);
    }

    #endregion
}
