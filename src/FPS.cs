/*
 * Sets the application's target frame rate to 60 when this component wakes.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }
}
