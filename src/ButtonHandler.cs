/*
 * Toggles pm.sprint from a UI button and shows the state through the button's normal colour: grey
 * while sprint is on, white when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHandler : MonoBehaviour
{
    public PlayerMovement pm;
    [HideInInspector] public int jump;

    public void Sprint()
    {
        if (pm.sprint)
        {
            pm.sprint = false;
            ColorBlock temp = GetComponent<Button>().colors;
            temp.normalColor = new Color(1, 1, 1);
            GetComponent<Button>().colors = temp;
        }
        else
        {
            pm.sprint = true;
            ColorBlock temp = GetComponent<Button>().colors;
            temp.normalColor = new Color(0.5f, 0.5f, 0.5f);
            GetComponent<Button>().colors = temp;
        }
    }
}
