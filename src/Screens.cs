using UnityEngine;

public class Screens : MonoBehaviour
{
    #region FIELDS

    int id;

    #endregion

    #region UNITY_METHODS

    // Use this for initialization
    public void Start() 
    {

    }
    
    // Update is called once per frame
    public void Update() 
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            // Screenshots go to a Screens folder beside the data folder, numbered from 0 each run,
            // so older shots get overwritten.
            Application.CaptureScreenshot(Application.dataPath + "/../Screens/" + id + ".png");
            id++;
        }
    }

    #endregion
}
