/*
 * Reads the typed name from an input field. If the name has none of six listed characters, it
 * becomes the player's name, all panels are hidden, and the name is saved to PlayerPrefs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class setname  : MonoBehaviour
{
    #region [Properties]
    public static setname instance  = null; 
    #endregion

    #region [Event]
    private void Awake()
    {
        instance = this; 
    }
    #endregion

    #region [Method]
    public InputField inputfield; 
    public void SetName()
    {
        char[] chars = { ',', ']', '$', '\\', '!', '&' };  
        int result = inputfield.text.IndexOfAny(chars);
        // If any listed character is found, the method returns and changes nothing; the panel
        // stays open and nothing is saved.
        if (result >= 0)
        {
			return; 
        }
        GameController.instance.Player.Name = inputfield.text; 
        GameController.instance.HideAllPanel(); 
        PlayerPrefs.SetString("KillMonster_Name", GameController.instance.Player.Name);
        PlayerPrefs.Save();
    }
    #endregion
}
