/*
 * Keeps daily, weekly and monthly leaderboards, caches them in PlayerPrefs and builds a scrolling
 * list of rows for one of them. On Start, LoadTopData reads up to 50 comma-joined entries per
 * board. The buttons ask net.instance.GetTop for a board and pass Refresh as the callback. Refresh
 * writes all three lists back, then replaces the rows in ScrollContent with one RankItem copy per
 * entry of the chosen list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class toprank : MonoBehaviour
{
    #region [Properties]
    public static toprank instance  = null;
    public List<TopData> TopDay; 
    public List<TopData> TopWeek; 
    public List<TopData> TopMonth; 

    public string TopDayGetTime = "0"; 
    public string TopWeekGetTime = "0"; 
    public string TopMonthGetTime = "0"; 

    public GameObject RankItem; 
    public Transform ScrollContent;

    /// <summary>
    /// One leaderboard row; every field is kept as text, so the score is shown exactly as stored
    /// and never parsed.
    /// </summary>
    public class TopData
    {
        public string no; 
        public string score; 
        public string name; 
        public string country; 
    }
    public Text Title;
    #endregion

    #region [Event]
    /// <summary>
    /// The lists are created here, before Start runs LoadTopData, so they exist before anything
    /// fills them.
    /// </summary>
    private void Awake()
    {
        instance = this; 
        TopDay = new List<TopData>(); 
        TopWeek = new List<TopData>(); 
        TopMonth = new List<TopData>(); 
    }
    private void Start()
    {
        LoadTopData();
    }
    #endregion

    #region [Method]
    /// <summary>
    /// Clears all three lists and rebuilds them from keys numbered 1 to 50. A missing or empty key
    /// is skipped, so gaps shrink a list instead of leaving blanks: if only _TopDay_1 and _TopDay_3
    /// exist, TopDay gets two entries at indices 0 and 1.
    /// </summary>
    public void LoadTopData()
    {
        TopDay.Clear();
        TopWeek.Clear();
        TopMonth.Clear();

        TopDayGetTime = "0";
        TopWeekGetTime = "0"; 
        TopMonthGetTime = "0"; 

        for (int i = 0; i < 50; i++)
        {
            string day = PlayerPrefs.GetString("KillMonster_TopDay_" + (i + 1)); 
            if (!string.IsNullOrEmpty(day))
            {
                // Parts are read by position as no, score, name, country, so the split string
                // needs at least four parts in that order.
                List<string> daydata = net.instance.PacketSplit(day, ","); //這個是分割字串的功能類別的寫法
                TopData data = new TopData(); 
                data.no = daydata[0]; 
                data.score = daydata[1]; 
                data.name = daydata[2]; 
                data.country = daydata[3];
                TopDay.Add(data); 
            }
            string week = PlayerPrefs.GetString("KillMonster_TopWeek_" + (i + 1)); 
            if (!string.IsNullOrEmpty(week))
            {
                List<string> weekdata = net.instance.PacketSplit(week, ","); //這個是分割字串的功能類別的寫法
                TopData data = new TopData(); 
                data.no = weekdata[0]; 
                data.score = weekdata[1]; 
                data.name = weekdata[2]; 
                data.country = weekdata[3];
                TopWeek.Add(data); 
            }
            string month = PlayerPrefs.GetString("KillMonster_TopMonth_" + (i + 1)); 
            if (!string.IsNullOrEmpty(month))
            {
                List<string> monthdata = net.instance.PacketSplit(month, ","); //這個是分割字串的功能類別的寫法
                TopData data = new TopData(); 
                data.no = monthdata[0]; 
                data.score = monthdata[1]; 
                data.name = monthdata[2]; 
                data.country = monthdata[3];
                TopMonth.Add(data); 
            }
        }
    }
    /// <summary>
    /// For each list, only keys 1 through its Count are written, and higher-numbered keys keep
    /// their earlier values. Entries past the 50th are not saved.
    /// </summary>
    public void SaveTopData()
    {
        for (int i = 0; i < 50; i++)
        {
            if (i < TopDay.Count)
            {
                string day = TopDay[i].no + "," + TopDay[i].score + "," + TopDay[i].name + "," + TopDay[i].country; 
                PlayerPrefs.SetString("KillMonster_TopDay_" + (i + 1), day); 
            } 
            if (i < TopWeek.Count)
            {
                string week = TopWeek[i].no + "," + TopWeek[i].score + "," + TopWeek[i].name + "," + TopWeek[i].country; 
                PlayerPrefs.SetString("KillMonster_TopWeek_" + (i + 1), week); 
            } 
            if (i < TopMonth.Count) 
            {
                string month = TopMonth[i].no + "," + TopMonth[i].score + "," + TopMonth[i].name + "," + TopMonth[i].country;
                PlayerPrefs.SetString("KillMonster_TopMonth_" + (i + 1), month); 
            }
        }
        PlayerPrefs.Save(); 
    }
    #endregion

    #region [Btn]
    /// <summary>
    /// Sends the request, then scrolls the content back to its top by zeroing its local y. The rows
    /// themselves are rebuilt in Refresh, which is passed to GetTop as its callback.
    /// </summary>
    public void GetDayTop()
    {
        net.instance.GetTop("day", Refresh); 
        RectTransform content = ScrollContent.GetComponent<RectTransform>(); 
        content.localPosition = new Vector3(content.localPosition.x, 0, 0); 
    }
    public void GetWeekTop()
    {
        net.instance.GetTop("week", Refresh); 
        RectTransform content = ScrollContent.GetComponent<RectTransform>(); 
        content.localPosition = new Vector3(content.localPosition.x, 0, 0); 
    }
    public void GetMonthTop()
    {
        net.instance.GetTop("month", Refresh); 
        RectTransform content = ScrollContent.GetComponent<RectTransform>(); 
        content.localPosition = new Vector3(content.localPosition.x, 0, 0); 
    }
    #endregion

    #region [Action]
    /// <summary>
    /// type is "day", "week" or "month", matching the strings the buttons pass to GetTop. Saving
    /// first stores whatever the lists hold at this point.
    /// </summary>
    public void Refresh(string type)
    {
        SaveTopData();
        List<TopData> topdata = null;

        switch (type)
        {
            case "day": 
                topdata = TopDay; 
                Title.text = "DailyTop日排行榜"; 
                break; 
            case "week": 
                topdata = TopWeek; 
                Title.text = "WeekTop週排行榜"; 
                break; 
            case "month": 
                topdata = TopMonth; 
                Title.text = "MonthTop月排行榜"; 
                break;
        }
        Title.text += "\n<size=30>hourly update每小時更新</size>";

        // Old rows are queued for destruction. Destroy takes effect at the end of the frame, so
        // the old children still exist while the new rows are parented.
        foreach(Transform child in ScrollContent)
        {
            GameObject.Destroy(child.gameObject);
        }
        for (int i = 0; i < topdata.Count; i++)
        {
            GameObject newitem = GameObject.Instantiate(RankItem);
            Transform item = newitem.transform; //取位置
            RectTransform itemrect = newitem.GetComponent<RectTransform>(); // 取大小
            // SetParent keeps the world position by default, so scale, size and local position are
            // reset afterwards to place the row inside the content.
            item.SetParent(ScrollContent); //直接拉到content下位置
            itemrect.sizeDelta = new Vector3(1, 1, 1);
            itemrect.localScale = new Vector3(1, 1, 1);
            itemrect.localPosition = new Vector3(0, 0, 0);
            //抓物件
            Text txtno = item.Find("no/text").GetComponent<Text>(); 
            // The row prefab needs children no, score, name and country, each with a "text" child
            // carrying a Text component for these lookups.
            Text txtscore = item.Find("score/text").GetComponent<Text>(); 
            Text txtname = item.Find("name/text").GetComponent<Text>(); 
            Text txtcountry = item.Find("country/text").GetComponent<Text>(); 
            //依資料幾筆做掛上
            txtno.text = topdata[i].no; 
            txtscore.text = topdata[i].score; 
            txtname.text = topdata[i].name; 
            txtcountry.text = topdata[i].country; 
        }
    }
    #endregion
}
