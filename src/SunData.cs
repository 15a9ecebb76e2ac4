/*
 * Carries SunMovement's timeCounter into and out of a sun save file.
 */
using UnityEngine;

[System.Serializable]
public class SunData
{

    public float timeCounter;

    public SunData(SunMovement sunMovement)
    {
        timeCounter = sunMovement.timeCounter;
    }
}
