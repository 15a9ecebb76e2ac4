/*
 * Runs the save-slot menu for three slots. Each slot has a name shown on its button, and the text
 * "New Game" marks an empty slot. Names and flags are written through SaveSystem1, which is handed
 * this component, and read back as GameSelectionData. The selected slot lives in the static
 * NewGame, so it survives scene loads. Selecting a slot recolors the buttons and saves; Play
 * either takes a name from sn for an empty slot or loads scene 3; Delete wipes the files and
 * folders of the slot given by ss.settings.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class Load : MonoBehaviour
{
	public SaveName sn;
	public SaveSettings ss;
	public PlayerEditor pe;
	public Button Button1;
	public Button Button2;
	public Button Button3;
	public Button Back;
	public TMP_Text Text1;
	public TMP_Text Text2;
	public TMP_Text Text3;
	public TMP_Text MainText;
	public TMP_Text PlaceHolder;
	public TMP_Text UserInputText;
	public GameObject SaveSetting;
	public GameObject Player;
	public GameObject PlayerButton;
	public GameObject CreateButton;
	public bool PC;
	/// <summary>
	/// Currently selected slot, 1 to 3; being static, it outlives this object when scene 3 or scene
	/// 0 is loaded.
	/// </summary>
	public static int NewGame;
	[HideInInspector]
	public string GameText1;
	[HideInInspector]
	public string GameText2;
	[HideInInspector]
	public string GameText3;
	[HideInInspector]
	public bool gameActicve1;
	[HideInInspector]
	public bool gameActicve2;
	[HideInInspector]
	public bool gameActicve3;
	[HideInInspector]
	public int Game;
	[HideInInspector]
	public int openedSettings;

	void Start()
	{
		// Loading is skipped when no selection file exists, so a first run keeps the three "New
		// Game" defaults set below.
		string path = Application.persistentDataPath + "/gameSelection.data10";
		// Slot 1 is preselected on every start, which is why only GameText1 decides below whether
		// Player is shown.
		NewGame = 1;
		pe.LoadLook();

		GameText1 = "New Game";
		GameText2 = "New Game";
		GameText3 = "New Game";

		if (System.IO.File.Exists(path))
		{
			LoadGameSelection();
		}

		// Labels are written here as well as inside LoadGameSelection, so the defaults appear when
		// no file was loaded.
		Button1.GetComponentInChildren<TextMeshProUGUI>().text = GameText1;
		Button2.GetComponentInChildren<TextMeshProUGUI>().text = GameText2;
		Button3.GetComponentInChildren<TextMeshProUGUI>().text = GameText3;

		PlayerButton.SetActive(false);

		if (GameText1 == "New Game")
		{
			Player.SetActive(false);
		}
		else
		{
			Player.SetActive(true);
		}
	}

	/// <summary>
	/// Copies the name typed into sn for slot sn.Game and makes that slot current; a sn.Game
	/// outside 1 to 3 changes no name but still saves.
	/// </summary>
	public void GetUserInput()
	{
		Player.SetActive(true);

		if (sn.Game == 1)
		{
			GameText1 = sn.GameText1;
			NewGame = 1;
		}
		else if (sn.Game == 2)
		{
			GameText2 = sn.GameText2;
			NewGame = 2;
		}
		else if (sn.Game == 3)
		{
			GameText3 = sn.GameText3;
			NewGame = 3;
		}

		// Saving and then loading back round-trips the names through the file and refreshes all
		// three button labels.
		SaveGameSelection();
		LoadGameSelection();
	}


	/// <summary>
	/// Selecting slot 1 draws its button black (0, 0) while the other two and Back go mid grey
	/// (0.5).
	/// </summary>
	public void TxT1()
	{
		Color1(0f, 0f);
		Color2(0.5f, 0.5f);
		Color3(0.5f, 0.5f);
		Color4(0.5f, 0.5f);

		NewGame = 1;
		gameActicve1 = true;

		// An empty slot has no player to preview and no save settings to open, so both are hidden;
		// a named slot shows the player and reloads its look.
		if (GameText1 == "New Game")
		{
			SaveSetting.SetActive(false);

			Player.SetActive(false);
		}
		else
		{
			Player.SetActive(true);
			pe.LoadLook();
		}

		SaveGameSelection();
	}

	public void TxT2()
	{
		Color1(0.5f, 0.5f);
		Color2(0f, 0f);
		Color3(0.5f, 0.5f);
		Color4(0.5f, 0.5f);

		NewGame = 2;
		gameActicve2 = true;

		if (GameText2 == "New Game")
		{
			SaveSetting.SetActive(false);

			Player.SetActive(false);
		}
		else
		{
			Player.SetActive(true);
			pe.LoadLook();
		}

		SaveGameSelection();
	}

	public void TxT3()
	{
		Color1(0.5f, 0.5f);
		Color2(0.5f, 0.5f);
		Color3(0f, 0f);
		Color4(0.5f, 0.5f);

		NewGame = 3;
		gameActicve3 = true;

		if (GameText3 == "New Game")
		{
			SaveSetting.SetActive(false);

			Player.SetActive(false);
		}
		else
		{
			Player.SetActive(true);
			pe.LoadLook();
		}

		SaveGameSelection();
	}

	/// <summary>
	/// Hides the create button before writing, so any save also dismisses it; SaveSystem1 reads the
	/// fields of this component.
	/// </summary>
	public void SaveGameSelection()
	{
		CreateButton.SetActive(false);
		SaveSystem1.SaveGameSelection(this);
	}

	/// <summary>
	/// Overwrites all names and flags with what the file holds, then pushes the names to the button
	/// labels.
	/// </summary>
	public void LoadGameSelection()
	{
		GameSelectionData data = SaveSystem1.LoadGameSelection();

		GameText1 = data.GameText1;
		GameText2 = data.GameText2;
		GameText3 = data.GameText3;

		gameActicve1 = data.GameActive1;
		gameActicve2 = data.GameActive2;
		gameActicve3 = data.GameActive3;

		Button1.GetComponentInChildren<TextMeshProUGUI>().text = GameText1;
		Button2.GetComponentInChildren<TextMeshProUGUI>().text = GameText2;
		Button3.GetComponentInChildren<TextMeshProUGUI>().text = GameText3;
	}

	/// <summary>
	/// Clears the slot chosen in ss.settings; a value other than 1, 2 or 3 only hides the panels,
	/// shows the create button and reloads the look.
	/// </summary>
	public void Delete()
	{
		Player.SetActive(false);
		SaveSetting.SetActive(false);
		CreateButton.SetActive(true);

		if (ss.settings == 1)
		{
			// The create button is moved to that slot's row: y 300, 0 and -300 for slots 1 to 3.
			CreateButton.transform.localPosition = new Vector3(1500f, 300f, -10f);

			Color1(0f, 0f);
			Color2(0.5f, 0.5f);
			Color3(0.5f, 0.5f);
			Color4(0.5f, 0.5f);

			GameText1 = "New Game";
			gameActicve1 = false;

			Button1.GetComponentInChildren<TextMeshProUGUI>().text = GameText1;
			string path = Application.persistentDataPath + "/player.data50";
			string path2 = Application.persistentDataPath + "/hudData.1";
			string path3 = Application.persistentDataPath + "/sunData.data21";
			string path4 = Application.persistentDataPath + "/playerLookData.1";
			// File.Delete does not throw for a missing file, so a slot that never wrote these
			// files is cleared without error.
			System.IO.File.Delete(path);
			System.IO.File.Delete(path2);
			System.IO.File.Delete(path3);
			System.IO.File.Delete(path4);

			string path5 = Application.persistentDataPath + "/mapData1";
			// The slot's map folder is removed with all its contents and created again empty, so
			// later writes into it find the folder.
			if (System.IO.Directory.Exists(path5))
				System.IO.Directory.Delete(path5, true);

			System.IO.Directory.CreateDirectory(path5);

			string path6 = Application.persistentDataPath + "/seedData1";
			if (System.IO.Directory.Exists(path6))
				System.IO.Directory.Delete(path6, true);

			System.IO.Directory.CreateDirectory(path6);

			// The "New Game" name is persisted at once, so a restart also shows the slot as empty;
			// the settings panel closes 0.2 s later.
			SaveGameSelection();
			StartCoroutine(HideSaveSetting());
		}

		if (ss.settings == 2)
		{
			CreateButton.transform.localPosition = new Vector3(1500f, 0f, -10f);

			Color1(0.5f, 0.5f);
			Color2(0f, 0f);
			Color3(0.5f, 0.5f);
			Color4(0.5f, 0.5f);

			GameText2 = "New Game";
			gameActicve2 = false;

			Button2.GetComponentInChildren<TextMeshProUGUI>().text = GameText2;

			string path = Application.persistentDataPath + "/player.data51";
			string path2 = Application.persistentDataPath + "/hudData.2";
			string path3 = Application.persistentDataPath + "/sunData.data22";
			string path4 = Application.persistentDataPath + "/playerLookData.2";
			System.IO.File.Delete(path);
			System.IO.File.Delete(path2);
			System.IO.File.Delete(path3);
			System.IO.File.Delete(path4);

			string path5 = Application.persistentDataPath + "/mapData2";
			if (System.IO.Directory.Exists(path5))
				System.IO.Directory.Delete(path5, true);

			System.IO.Directory.CreateDirectory(path5);

			string path6 = Application.persistentDataPath + "/seedData2";
			if (System.IO.Directory.Exists(path6))
				System.IO.Directory.Delete(path6, true);

			System.IO.Directory.CreateDirectory(path6);

			SaveGameSelection();
			StartCoroutine(HideSaveSetting());
		}

		if (ss.settings == 3)
		{
			CreateButton.transform.localPosition = new Vector3(1500f, -300f, -10f);

			Color1(0.5f, 0.5f);
			Color2(0.5f, 0.5f);
			Color3(0f, 0f);
			Color4(0.5f, 0.5f);

			GameText3 = "New Game";
			gameActicve3 = false;

			Button3.GetComponentInChildren<TextMeshProUGUI>().text = GameText3;

			string path = Application.persistentDataPath + "/player.data52";
			string path2 = Application.persistentDataPath + "/hudData.3";
			string path3 = Application.persistentDataPath + "/sunData.data23";
			string path4 = Application.persistentDataPath + "/playerLookData.3";
			System.IO.File.Delete(path);
			System.IO.File.Delete(path2);
			System.IO.File.Delete(path3);
			System.IO.File.Delete(path4);

			string path5 = Application.persistentDataPath + "/mapData3";
			if (System.IO.Directory.Exists(path5))
				System.IO.Directory.Delete(path5, true);

			System.IO.Directory.CreateDirectory(path5);

			string path6 = Application.persistentDataPath + "/seedData3";
			if (System.IO.Directory.Exists(path6))
				System.IO.Directory.Delete(path6, true);

			System.IO.Directory.CreateDirectory(path6);

			SaveGameSelection();
			StartCoroutine(HideSaveSetting());
		}

		// Runs after whichever branch ran, reloading the look once the slot's files are gone.
		pe.LoadLook();
	}

	/// <summary>
	/// For the current slot: an empty slot needs a name in sn other than "" or "New Game" before it
	/// is stored and scene 3 loads, otherwise the placeholder flashes red for 0.2 s; a named slot
	/// with rename open only stores the new name and closes rename, without loading.
	/// </summary>
	public void Play()
	{
		if (NewGame == 1)
		{
			if (GameText1 == "New Game")
			{
				if (sn.GameText1 != "New Game" && sn.GameText1 != "")
				{
					GetUserInput();
					SceneManager.LoadScene(3);
				}
				else
				{
					PlaceHolder.GetComponent<TextMeshProUGUI>().color = new Color(1f, 0f, 0f);
					StartCoroutine(ResetPlaceHolderColor());
				}
			}
			else
			{
				if (sn.renameActive == true)
				{
					GetUserInput();
					sn.Cancel();
				}
				else
				{
					SceneManager.LoadScene(3);
				}
			}

		}
		else if (NewGame == 2)
		{
			if (GameText2 == "New Game")
			{
				if (sn.GameText2 != "New Game" && sn.GameText2 != "")
				{
					GetUserInput();
					SceneManager.LoadScene(3);
				}
				else
				{
					PlaceHolder.GetComponent<TextMeshProUGUI>().color = new Color(1f, 0f, 0f);
					StartCoroutine(ResetPlaceHolderColor());
				}
			}
			else
			{
				if (sn.renameActive == true)
				{
					GetUserInput();
					sn.Cancel();
				}
				else
				{
					SceneManager.LoadScene(3);
				}
			}
		}
		else if (NewGame == 3)
		{
			if (GameText3 == "New Game")
			{
				if (sn.GameText3 != "New Game" && sn.GameText3 != "")
				{
					GetUserInput();
					SceneManager.LoadScene(3);
				}
				else
				{
					PlaceHolder.GetComponent<TextMeshProUGUI>().color = new Color(1f, 0f, 0f);
					StartCoroutine(ResetPlaceHolderColor());
				}
			}
			else
			{
				if (sn.renameActive == true)
				{
					GetUserInput();
					sn.Cancel();
				}
				else
				{
					SceneManager.LoadScene(3);
				}
			}
		}
	}

	/// <summary>
	/// Records which slot's settings panel was opened before showing it.
	/// </summary>
	public void openSettings1()
	{
		openedSettings = 1;
		SaveSetting.SetActive(true);
	}

	public void openSettings2()
	{
		openedSettings = 2;
		SaveSetting.SetActive(true);
	}

	public void openSettings3()
	{
		openedSettings = 3;
		SaveSetting.SetActive(true);
	}

	/// <summary>
	/// ColorBlock is a struct, so each change is made on a copy and assigned back to
	/// Button1.colors; the pressed color reuses the highlighted shade.
	/// </summary>
	private void Color1(float normalColor, float highlightedColor)
	{
		var colors = Button1.colors;
		colors.normalColor = new Color(normalColor, normalColor, normalColor);
		Button1.colors = colors;

		var colors2 = Button1.colors;
		colors2.highlightedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button1.colors = colors2;

		var colors3 = Button1.colors;
		colors3.pressedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button1.colors = colors3;
	}

	private void Color2(float normalColor, float highlightedColor)
	{
		var colors = Button2.colors;
		colors.normalColor = new Color(normalColor, normalColor, normalColor);
		Button2.colors = colors;

		var colors2 = Button2.colors;
		colors2.highlightedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button2.colors = colors2;

		var colors3 = Button2.colors;
		colors3.pressedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button2.colors = colors3;
	}

	private void Color3(float normalColor, float highlightedColor)
	{
		var colors = Button3.colors;
		colors.normalColor = new Color(normalColor, normalColor, normalColor);
		Button3.colors = colors;

		var colors2 = Button3.colors;
		colors2.highlightedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button3.colors = colors2;

		var colors3 = Button3.colors;
		colors3.pressedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Button3.colors = colors3;
	}

	private void Color4(float normalColor, float highlightedColor)
	{
		var colors = Back.colors;
		colors.normalColor = new Color(normalColor, normalColor, normalColor);
		Back.colors = colors;

		var colors2 = Back.colors;
		colors2.highlightedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Back.colors = colors2;

		var colors3 = Back.colors;
		colors3.pressedColor = new Color(highlightedColor, highlightedColor, highlightedColor);
		Back.colors = colors3;
	}

	/// <summary>
	/// Saves the selection before leaving, so the current names and flags are on disk when scene 0
	/// loads.
	/// </summary>
	public void BackMenu()
	{
		SaveGameSelection();
		SceneManager.LoadScene(0);
	}

	IEnumerator HideSaveSetting()
	{
		yield return new WaitForSeconds(0.2f);
		SaveSetting.SetActive(false);
	}

	/// <summary>
	/// Returns the placeholder to mid grey after the red warning set in Play.
	/// </summary>
	IEnumerator ResetPlaceHolderColor()
	{
		yield return new WaitForSeconds(0.2f);
		PlaceHolder.GetComponent<TextMeshProUGUI>().color = new Color(0.5f, 0.5f, 0.5f);
	}
}
