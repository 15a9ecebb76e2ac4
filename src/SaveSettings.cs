/*
 * The slot settings panel: settings is the slot whose panel Load.openSettings1-3 opened.
 */
using UnityEngine;

public class SaveSettings : MonoBehaviour
{
    public Load load;
    [HideInInspector] public int settings;

    void Update()
    {
        settings = load.openedSettings;
    }
}
