/*
 * Starts the location named by LocationName through WindowsController's fade.
 */
using UnityEngine;

public class LocationLine : MonoBehaviour 
{
    public string LocationName;

    public void StartMission()
    {
        WindowsController.Instance.StartLocation(LocationName);
    }
}
