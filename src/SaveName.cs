/*
 * The save menu's name entry. Game is the slot chosen with Load.TxT1-3, and the text typed into the
 * name field is kept as that slot's GameText. The rename button sets renameActive until Cancel.
 */
using UnityEngine;
using TMPro;

public class SaveName : MonoBehaviour
{
    public TMP_Text UserInputText;
    public GameObject SaveMenu;
    [HideInInspector] public int Game;
    [HideInInspector] public string GameText1;
    [HideInInspector] public string GameText2;
    [HideInInspector] public string GameText3;
    [HideInInspector] public bool renameActive;

    void Update()
    {
        Game = Load.NewGame;
        if (Game == 1)
        {
            GameText1 = UserInputText.text;
        }
        else if (Game == 2)
        {
            GameText2 = UserInputText.text;
        }
        else if (Game == 3)
        {
            GameText3 = UserInputText.text;
        }
    }

    public void Rename()
    {
        renameActive = true;
    }

    public void Cancel()
    {
        renameActive = false;
        UserInputText.text = "";
    }

    public void SetActivity(bool active)
    {
        SaveMenu.SetActive(active);
    }
}
