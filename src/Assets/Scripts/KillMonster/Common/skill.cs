/*
 * Shows the player's unspent points and the Atk, Def and Luk levels, and lets buttons spend points
 * on those skills. Each button plays a click sound and calls SkillAddExp, which moves the amount
 * from Point into one skill's EXP, saves all stats to PlayerPrefs and redraws through Show. Levels
 * come from exp.instance.GetLVInfo: its x is shown as the level and its y as the percent.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class skill : MonoBehaviour
{
    #region [Properties]
    public static skill instance  = null;

    public Text Point; 
    public Text AtkSkillLV; 
    public Text DefSkillLV; 
    public Text LukSkillLV; 

    /// <summary>
    /// {1:#0.#} prints the percent with at least one whole digit and at most one decimal, e.g.
    /// 42.56 gives "42.6" and 7 gives "7".
    /// </summary>
    private string PointFormat = "Point點數: {0}"; 
    private string AtkLvFormat = "Atk攻擊力LV{0}({1:#0.#}%)"; 
    private string DefLvFormat = "Def防禦力LV{0}({1:#0.#}%)"; 
    private string LukLvFormat = "Luk幸運LV{0}({1:#0.#}%)";
    #endregion

    #region [Event]
    private void Awake()
    {
        instance = this; 
    }
    private void Start()
    {
        Show(); 
    }
    #endregion

    #region [Method]
    public void Show()
    {
        Point.text = string.Format(PointFormat, GameController.instance.Player.Point); 

        Vector2 AtkLV = exp.instance.GetLVInfo(GameController.instance.Player.AtkEXP); 
        AtkSkillLV.text = string.Format(AtkLvFormat, AtkLV.x, AtkLV.y);

        Vector2 DefLV = exp.instance.GetLVInfo(GameController.instance.Player.DefEXP); 
        DefSkillLV.text = string.Format(DefLvFormat, DefLV.x, DefLV.y);

        Vector2 LukLV = exp.instance.GetLVInfo(GameController.instance.Player.LukEXP); 
        LukSkillLV.text = string.Format(LukLvFormat, LukLV.x, LukLV.y);
    }

    public void AtkAdd1Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(0, 1);
    }
    public void AtkAdd10Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(0, 10);
    }
    public void DefAdd1Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(1, 1);
    }
    public void DefAdd10Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(1, 10);
    }
    public void LukAdd1Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(2, 1);
    }
    public void LukAdd10Btn()
    {
        soundmgr.instance.PlaySoundBtn2Click(); 
		SkillAddExp(2, 10);
    }

    /// <summary>
    /// type selects the skill EXP to raise: 0 is Atk, 1 is Def, 2 is Luk.
    /// </summary>
    private void SkillAddExp(int type, int amount)
    {
        // The whole amount must be available, so with Point at 7 the +10 buttons do nothing rather
        // than spending the 7.
        if (GameController.instance.Player.Point < amount)
        {
            return; 
        }

        GameController.instance.Player.Point -= amount; 

        if (type == 0)
        {
            GameController.instance.Player.AtkEXP += amount; 
        }
        else if (type == 1)
        {
            GameController.instance.Player.DefEXP += amount; 
        }
        else if (type == 2)
        {
            GameController.instance.Player.LukEXP += amount; 
        }

        Save(); 

        Show(); 
    }

    /// <summary>
    /// Writes the name, all three EXP values and Point together, so each spend is stored before the
    /// display refreshes.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("KillMonster_Name", GameController.instance.Player.Name); 
        PlayerPrefs.SetInt("KillMonster_AtkExp", GameController.instance.Player.AtkEXP); 
        PlayerPrefs.SetInt("KillMonster_DefExp", GameController.instance.Player.DefEXP); 
        PlayerPrefs.SetInt("KillMonster_LukEXP", GameController.instance.Player.LukEXP); 
        PlayerPrefs.SetInt("KillMonster_Point", GameController.instance.Player.Point); 
        PlayerPrefs.Save();
    }
    #endregion
}
