/*
 * Serializable snapshot of three save-slot labels and their active flags. It is copied field by
 * field from a Load instance so it can be written out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GameSelectionData
{
    public string GameText1;
    public string GameText2;
    public string GameText3;
    public bool GameActive1;
    public bool GameActive2;
    public bool GameActive3;
    public GameSelectionData (Load load)
    {
        GameText1 = load.GameText1;
        GameText2 = load.GameText2;
        GameText3 = load.GameText3;
        GameActive1 = load.gameActicve1;
        GameActive2 = load.gameActicve2;
        GameActive3 = load.gameActicve3;
    }
}
