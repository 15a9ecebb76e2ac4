/*
 * Toggles a pause overlay from Escape or the menu buttons, hiding the jump, joystick and pause
 * controls and freezing time through Time.timeScale.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public GameObject PauseMenuUI;
	public GameObject JumpButton;
	public GameObject JoyStick;
	public GameObject PauseButton;
	[HideInInspector]
	public bool IsPaused;

	void Start()
    {
		PauseMenuUI.SetActive(false);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (IsPaused)
			{
				Resume();
			}
			else
			{
				Pause();
			}
		}
	}

	public void Resume()
	{
		PauseMenuUI.SetActive(false);
		JumpButton.SetActive(true);
		JoyStick.SetActive(true);
		PauseButton.SetActive(true);

		Time.timeScale = 1f;
		IsPaused = false;
	}

	public void Pause()
	{
		PauseMenuUI.SetActive(true);
		JumpButton.SetActive(false);
		JoyStick.SetActive(false);
		PauseButton.SetActive(false);

		// A time scale of 0 stops time-scaled motion such as physics, but Update still runs, so
		// Escape can resume.
		Time.timeScale = 0f;
		IsPaused = true;
	}

	public void MainMenu()
    {
		// Time.timeScale is global and is not reset by loading a scene, so it is restored before
		// scene 0 loads.
		Time.timeScale = 1f;
		IsPaused = false;
		SceneManager.LoadScene(0);
	}

	public void Quit()
    {
		Application.Quit();
    }
}
