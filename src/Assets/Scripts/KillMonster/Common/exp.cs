/*
 * Maps an experience total to a level and to the percent reached toward the next level; Awake
 * publishes the instance.
 */
using UnityEngine;

public class exp : MonoBehaviour
{
    #region [Properties]
    public static exp instance  = null;
    #endregion

    #region [Event]
    private void Awake()
    {
        instance = this;
    }
    #endregion

    #region [Method]
    // Atk/Def/Luk共用一張表: 升到LV L需要 10 * L * (L + 1) / 2 EXP (10, 30, 60, ...)
    private int LVExp(int lv)
    {
        return 10 * lv * (lv + 1) / 2;
    }

    public int GetLV(int exp)
    {
        int lv = 0;
        while (LVExp(lv + 1) <= exp)
        {
            lv++;
        }
        return lv;
    }

    // x: 等級, y: 從這級到下一級的百分比
    public Vector2 GetLVInfo(int exp)
    {
        // For 45 EXP, GetLV stops at 2 because 60 > 45, so percent = (45 - 30) * 100 / (60 - 30) =
        // 50.
        int lv = GetLV(exp);
        float percent = (exp - LVExp(lv)) * 100f / (LVExp(lv + 1) - LVExp(lv));
        return new Vector2(lv, percent);
    }
    #endregion
}
