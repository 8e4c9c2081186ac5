/*
 * Runs a tap game in which each round shows a random picture of a person, a monster or a treasure
 * chest, and the player taps attack or rescue. StartGame resets the round and starts the
 * SecondCount coroutine. That coroutine plays a Ready display, calls make to show the first
 * picture, then ticks the seconds down. Each tap sets next to block input, and the effect
 * coroutines call make again after one second, or open the end panel once CheckDead reports no
 * hearts or no time. Score, combo, heart and treasure_lift are shared by these methods and reset
 * by StartGame, while BonusOK restarts the timer with ten extra seconds and one more heart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    public static GameController instance = null;

    public Sprite[] people;
    public Sprite[] monster;
    public Sprite treasure;
    public GameObject coin;

    public Text treasure_lift_text;
    public Image img;
    public Text combotext;
    public Text scoretext;
    public Text sectext;

    public GameObject[] killeff;
    public GameObject[] rescueeff;
    public GameObject StartPanel;
    public GameObject GamePanel;
    public GameObject EndPanel;
    public GameObject MsgPanel;
    public GameObject SkillPanel;
    public GameObject RankPanel;
    public GameObject NamePanel;
    public GameObject AskPanel;

    public Button EndPanel_BonusBtn;
    public Text EndPanel_Score;
    public Text EndPanel_RankD;
    public Text EndPanel_RankW;
    public Text PointMsg;
    public Text ReadyGO;

    public GameObject Attack;
    public GameObject Pass;

    public GameObject AudioBtn;
    public Sprite AudioOn;
    public Sprite AudioOff;

    /// <summary>
    /// Progress values read from PlayerPrefs in Awake; the EXP fields go through exp.instance.GetLV
    /// to produce the timer, luck and attack bonuses, and Point grows by one per monster attacked.
    /// </summary>
    public class playerdata
    {
        public string Name;
        public int AtkEXP;
        public int DefEXP;
        public int LukEXP;
        public int Point;
    }

    private string PointMsgFormat = "Get Point獲得點數\n{0}";
    public playerdata Player = new playerdata();
    private int combo = 0; // 目前的連續次數
    private int score = 0; // 遊戲中的積分
    private int getpoint = 0; // 本次遊戲獲得點數
    private int heart = 1; // 可以劇死幾次, 必須為1, 不然遊戲太難

    private bool ismonster = false; // 目前出現的是否為怪物, 如果不是怪物則有兩種可能, 一種是正常人, 一種是寶箱, 如果要判斷寶箱則需要利用istreasure, 為了方便所以就這樣判斷了
    private bool istreasure = false;
    private int treasure_lift = 0; // 寶箱今次可以撿多少錢, 出現寶箱後會隨機後得, 玩家選擇撿錢就會減1, 為0時要出下個圖
    private int basescore = 1000; // 遊戲中的基礎積分

    private bool next = false; // 是否可以點下一下了, 省去改變圖片時在純動畫時間導致無法判斷的問題

    private bool bContinue = false; // 是否購買過遊戲時間, 一局遊戲中只可繳費一次.
    /// <summary>
    /// Set in Awake when no name is saved; CheckInternet opens the name panel on its first
    /// successful call and then clears it.
    /// </summary>
    private bool bMustSetName = false;

    /// <summary>
    /// Handle of the running countdown, so BonusOK and QuitGame can stop it before starting another
    /// or leaving.
    /// </summary>
    private Coroutine SecCo = null;
    /// <summary>
    /// Last punch tween on the treasure counter, paused before a new one starts so repeated pickups
    /// do not stack scaling.
    /// </summary>
    private Tweener treasure_tweener = null;
    /// <summary>
    /// Handle of the score count-up, stopped by RefreshScore so only one animation writes
    /// scoretext.
    /// </summary>
    private Coroutine ScoreCo = null;

    void Awake()
    {
        instance = this;

        // A missing key yields an empty string, so a first launch gets the default name and a
        // pending request to set one.
        Player.Name = PlayerPrefs.GetString("KillMonster_Name");
        if (string.IsNullOrEmpty(Player.Name))
        {
            Player.Name = "Player迷之玩家"; //init.
            bMustSetName = true;
        }
        Player.AtkEXP = PlayerPrefs.GetInt("KillMonster_AtkExp");
        Player.DefEXP = PlayerPrefs.GetInt("KillMonster_DefExp");
        Player.LukEXP = PlayerPrefs.GetInt("KillMonster_LukEXP");
        Player.Point = PlayerPrefs.GetInt("KillMonster_Point");
        // Restores the mute chosen through SwithAudio; otherwise the listener keeps its default
        // volume.
        if (PlayerPrefs.GetInt("KillMonster_SoundMute") == 1)
        {
            AudioListener.volume = 0;
            CheckAudioIcon();
        }
    }

    /// <summary>
    /// Returns false and shows a message when offline; online, it opens the name panel if one is
    /// still pending and starts the version check on every call.
    /// </summary>
    public bool CheckInternet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MessagePanel.instance.Show("Please check your Internet connection\n請檢查網路連線...", false);
            return false;
        }
        else
        {
            if (bMustSetName)
            {
                ShowNamePanel();
                bMustSetName = false;
            }
            StartCoroutine(net.instance.GetNewVersion());
            return true;
        }
    }

    /// <summary>
    /// Leaves the start panel visible and hides every other panel, so it serves as the return to
    /// the home screen.
    /// </summary>
    public void HideAllPanel()
    {
        StartPanel.SetActive(true);
        GamePanel.SetActive(false);
        EndPanel.SetActive(false);
        MsgPanel.SetActive(false);
        SkillPanel.SetActive(false);
        RankPanel.SetActive(false);
        NamePanel.SetActive(false);
        AskPanel.SetActive(false);
    }

    void Start()
    {
        HideAllPanel();
        admobdemo.instance.hidebanner();
        CheckInternet();
    }

    /// <summary>
    /// Resets the per-round state; ShowTreasureLift hides the counter because treasure_lift is now
    /// zero, and the countdown gets the base time plus the GetLV bonus from DefEXP.
    /// </summary>
    public void StartGame()
    {
        bContinue = false;
        heart = 1; //init.
        score = 0;
        getpoint = 0;
        combo = 0;
        treasure_lift = 0;
        scoretext.text = score.ToString();
        combotext.gameObject.SetActive(false);
        ShowTreasureLift(); // 初始隱藏

        SecCo = StartCoroutine(SecondCount(exp.instance.GetLV(Player.DefEXP), true));
    }

    /// <summary>
    /// With bInit the limit is 30 seconds plus addsec; otherwise addsec is added to the seconds
    /// still shown in sectext, which is 0 after a timeout.
    /// </summary>
    private IEnumerator SecondCount(int addsec = 0, bool bInit = true)
    {
        int prevsec = 0;
        Tweener tweener = null;

        int secbase = 30;

        int seclimit;
        if (bInit)
        {
            seclimit = secbase + addsec; //init.
        }
        else
        {
            seclimit = int.Parse(sectext.text) + addsec;
        }
        sectext.text = seclimit.ToString();

        img.gameObject.SetActive(false);
        ReadyGO.gameObject.SetActive(true);
        Attack.gameObject.SetActive(false);
        Pass.gameObject.SetActive(false);
        ReadyGO.text = "Ready";
        sectext.transform.localScale = new Vector3(1, 1, 1);
        sectext.text = "0"; //init-text.
        // Counts the display up in ten 0.1 s steps using integer division, e.g. a 35 s limit shows
        // 0, 3, 6 … 27 and then 35.
        int showstep_total = 10;
        int showstep_sec = seclimit / showstep_total;
        for (int i = 0; i < showstep_total; i++)
        {
            sectext.text = (showstep_sec * i).ToString();
            yield return new WaitForSecondsRealtime(0.1f);
        }
        sectext.text = seclimit.ToString();
        yield return new WaitForSecondsRealtime(0.5f);
        ReadyGO.text = "GO!";
        yield return new WaitForSecondsRealtime(0.5f);
        // The first picture and the buttons appear only after the Ready/GO intro.
        GameController.instance.make();
        img.gameObject.SetActive(true);
        ReadyGO.gameObject.SetActive(false);
        Attack.gameObject.SetActive(true);
        Pass.gameObject.SetActive(true);

        while (seclimit > 0)
        {
            sectext.transform.localScale = new Vector3(1, 1, 1);
            prevsec = seclimit;

            // Real-time waits ignore Time.timeScale; while the end panel is open no tick is taken,
            // so the clock pauses until BonusOK or QuitGame stops this coroutine.
            yield return new WaitForSecondsRealtime(1f);
            if (!GameController.instance.EndPanel.activeSelf)
            {
                seclimit--;
                sectext.text = seclimit.ToString();
                tweener = sectext.transform.DOScale(1.5f, 1f);
                tweener.SetLoops(1);
                if (seclimit >= prevsec)
                {
                    QuitApp();
                    break;
                }
            }
        }

        // Running out of time forces heart to zero so CheckDead agrees the round is over.
        heart = 0;
        ShowEndPanel();
        SecCo = null;
    }

    /// <summary>
    /// Picks the next picture and resets its pose and opacity; clearing next here is what lets taps
    /// through again.
    /// </summary>
    private void make()
    {
        int index;
        // Luck widens the first roll's range, e.g. luck 0 passes 500 of 1000 values (50%) and luck
        // 10 passes 600 of 1100 (about 55%); of the passes, one in ten is a chest and the rest are
        // monsters.
        int luck = exp.instance.GetLV(Player.LukEXP); //luck exp.

        //每個類別有50%的機會出現.
        if (UnityEngine.Random.Range(0, 1000 + (luck * 10)) >= 500) //luck-test.
        {
            //寶箱機率 10%
            if (UnityEngine.Random.Range(0, 1000) < 100)
            {
                istreasure = true;
                // Integer Range excludes its max, so a chest holds 10 to 19 pickups; ismonster
                // keeps its earlier value here, and every check tests istreasure first.
                treasure_lift = UnityEngine.Random.Range(10, 20);
            }
            else
            {
                ismonster = true;
                istreasure = false;
            }
        }
        else
        {
            ismonster = false;
            istreasure = false;
        }

        if (istreasure)
        {
            img.sprite = treasure;
        }
        else
        {
            if (ismonster)
            {
                index = UnityEngine.Random.Range(0, monster.Length);
                img.sprite = monster[index];
            }
            else
            {
                index = UnityEngine.Random.Range(0, people.Length);
                img.sprite = people[index];
            }
        }

        //重置
        next = false;
        img.transform.localRotation = Quaternion.identity;
        img.transform.localScale = new Vector3(1, 1, 1);
        // 添加出現動畫
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
        // Alpha is set to zero first so the fade-in always starts from invisible.
        img.DOFade(1f, 1f).SetLoops(1);
        // Shows the counter and coin effect when a chest was drawn, and hides the counter
        // otherwise.
        ShowTreasureLift();
    }

    /// <summary>
    /// Attacking a chest collects one pickup, attacking a monster scores and adds a point and
    /// combo, and attacking a person costs a heart and the combo.
    /// </summary>
    public void AtkClick()
    {
        if (next) //prevent multi-trigger.
        {
            return;
        }

        int atklv;

        if (istreasure)
        {
            atklv = exp.instance.GetLV(Player.AtkEXP);
            // Gain is basescore plus a tenth of (basescore + 10 per attack level) times combo+1,
            // e.g. level 0 with combo 0 gives 1000 + 100 = 1100; level 5 with combo 2 gives 1000 +
            // 1050*3/10 = 1315.
            score = score + basescore + (int)((float)(basescore + (atklv * 10)) * (combo + 1) / 10f);

            // The post-decrement compares the count before this pickup, so a chest of 10 pays ten
            // times and the tenth tap ends it.
            if (treasure_lift-- <= 1) // 若撿寶到今次完結, 則更換下一張圖
            {
                // 這個時候今次的寶物應該不可計算為成功剿滅, 應該不必增加combo
                next = true;
                ShowTouchWave();
            }
            else
            {
                next = false; //再撿一次
            }
            ShowTreasureLift();
        }
        else if (ismonster)
        {
            // 激活動畫效果
            ShowTouchWave();
            next = true;

            atklv = exp.instance.GetLV(Player.AtkEXP);
            score = score + basescore + (int)((float)(basescore + (atklv * 10)) * (combo + 1) / 10f);
            Player.Point++;
            getpoint++;
            ShowCombo();
        }
        else
        {
            // 激活動畫效果
            ShowTouchWave();
            next = true;
            // 誤殺人就血量減一
            heart--;
            ClearCombo();
        }
        RefreshScore();
    }

    /// <summary>
    /// Reads the remaining time back from sectext, so the countdown must keep that text numeric.
    /// </summary>
    public bool CheckDead()
    {
        if (heart <= 0)
        {
            return true;
        }
        if (int.Parse(sectext.text) <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rescuing ends a chest without reward and costs a heart and the combo for a monster; rescuing
    /// a person scores without the attack bonus, e.g. combo 0 gives 1000 + 100.
    /// </summary>
    public void RescueClick()
    {
        if (next)
        {
            return;
        }

        // Set before the branches so every rescue blocks input until _ShowRescuee draws the next
        // picture.
        next = true;
        ShowRescue();
        if (istreasure)
        {
            treasure_lift = 0;
        }
        else if (ismonster)
        {
            heart--;
            ClearCombo();
        }
        else
        {
            score = score + basescore + (int)((float)basescore * (combo + 1) / 10f);
            ShowCombo();
        }

        RefreshScore();
    }

    /// <summary>
    /// Called after every change to treasure_lift; each visible update spawns a coin at the origin
    /// of the counter's parent, plays a sound and shakes the picture.
    /// </summary>
    public void ShowTreasureLift()
    {
        if (treasure_lift <= 0)
        {
            treasure_lift_text.gameObject.SetActive(false);
            return;
        }
        else
        {
            //add coin effect.
            soundmgr.instance.PlaySoundGold();

            // 寶物增加金幣
            GameObject go = GameObject.Instantiate(coin);
            Transform t = go.transform;
            t.SetParent(treasure_lift_text.transform.parent);
            t.localScale = new Vector3(1, 1, 1);
            t.localPosition = new Vector3(0, 0, 0);

            treasure_lift_text.gameObject.SetActive(true);
            treasure_lift_text.text = treasure_lift.ToString();

            if (treasure_tweener != null)
            {
                treasure_tweener.Pause();
            }
            treasure_lift_text.transform.localScale = new Vector3(1, 1, 1);
            treasure_tweener = treasure_lift_text.transform.DOPunchScale(new Vector3(1f, 1f, 1f), 1.0f, 1, 1f);
            treasure_tweener.SetLoops(1);

            Tweener tween = img.transform.DOShakeRotation(0.5f, 30f, 10, 90f, true);
            tween.SetLoops(1);
        }
    }

    public void ShowCombo()
    {
        combo++;
    }

    public void ClearCombo()
    {
        combo = 0;
        combotext.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the count-up from the value currently shown, so rapid scoring continues without
    /// jumping back.
    /// </summary>
    public void RefreshScore()
    {
        if (ScoreCo != null)
        {
            StopCoroutine(ScoreCo);
        }
        ScoreCo = null;
        ScoreCo = StartCoroutine(_ShowScore());
    }

    private IEnumerator _ShowScore()
    {
        int old = int.Parse(scoretext.text);
        int now = score;
        int step = 20;
        // Twenty steps of 0.025 s give about half a second per update.
        float wait = 0.5f / step;

        // Integer division can leave a remainder, e.g. going from 0 to 1315 steps by 65 and
        // reaches only 1300, so the last line writes the exact score.
        int step_score = (now - old) / step;

        for (int i = 0; i < step; i++)
        {
            old += step_score;
            scoretext.text = old.ToString();

            yield return new WaitForSeconds(wait);
        }

        scoretext.text = score.ToString();
    }

    /// <summary>
    /// Fades the picture and spawns a random kill effect; after one second the coroutine either
    /// ends the round or draws the next picture.
    /// </summary>
    public void ShowTouchWave()
    {
        img.DOFade(0f, 1f).SetLoops(1);
        int index = UnityEngine.Random.Range(0, killeff.Length);
        GameObject go = GameObject.Instantiate(killeff[index]);
        go.SetActive(true);

        StartCoroutine(_TouchWave(go));
    }

    private IEnumerator _TouchWave(GameObject obj)
    {
        yield return new WaitForSeconds(1f);
        Destroy(obj);

        // Checked after the effect so the last tap's animation plays before the end panel opens.
        if (instance.CheckDead())
        {
            ShowEndPanel();
        }
        else
        {
            instance.make();
        }
    }

    /// <summary>
    /// Same flow as ShowTouchWave, with the picture also scaled up while it fades.
    /// </summary>
    public void ShowRescue()
    {
        int index = UnityEngine.Random.Range(0, rescueeff.Length);
        GameObject go = GameObject.Instantiate(rescueeff[index]);
        go.SetActive(true);

        StartCoroutine(_ShowRescuee(go));
    }

    private IEnumerator _ShowRescuee(GameObject obj)
    {
        img.DOFade(0f, 1f).SetLoops(1);
        img.transform.DOScale(3f, 1f).SetLoops(1);
        yield return new WaitForSeconds(1f);
        Destroy(obj);

        if (instance.CheckDead())
        {
            ShowEndPanel();
        }
        else
        {
            instance.make();
        }
    }

    /// <summary>
    /// Guarded because both the countdown and the tap effects can call it; net.instance.Login gets
    /// the score and name and reports ranks through RefreshDWRank.
    /// </summary>
    public void ShowEndPanel()
    {
        if (EndPanel.activeSelf)
        {
            return;
        }
        admobdemo.instance.showbanner();
        EndPanel_RankD.text = "Obtaining取得中...";
        EndPanel_RankW.text = "Obtaining取得中...";

        net.instance.Login(score, Player.Name, RefreshDWRank);

        instance.EndPanel.SetActive(true);
        EndPanel.transform.localScale = new Vector3(0, 0, 0);
        Tweener t = EndPanel.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        t.SetEase(Ease.OutBounce);
        t.SetLoops(1);

        if (bContinue)
        {
            EndPanel_BonusBtn.interactable = false;
        }
        else
        {
            EndPanel_BonusBtn.interactable = true;
        }
    }

    /// <summary>
    /// A rank of -1 shows as dashes, other ranks are shown one-based (day 0 prints 1); top needs at
    /// least two values, with top[0] checked for the day line and top[1] for the week line.
    /// </summary>
    public void RefreshDWRank(int score, int day, int week, int[] top)
    {
        admobdemo.instance.showbanner();
        EndPanel_Score.text = "Score分數\n" + score.ToString();
        EndPanel_RankD.text = "Your D Rank你的日排名\n";
        if (day == -1)
        {
            EndPanel_RankD.text += "--";
        }
        else
        {
            EndPanel_RankD.text += (day + 1).ToString();
        }
        if (score > top[0])
        {
            EndPanel_RankD.text += "<size=32><color=yellow>New Record新紀錄!</color></size>";
        }

        EndPanel_RankW.text = "Your W Rank你的週排名\n";
        if (week == -1)
        {
            EndPanel_RankW.text += "--";
        }
        else
        {
            EndPanel_RankW.text += (week + 1).ToString();
        }
        if (score > top[1])
        {
            EndPanel_RankW.text += "<size=32><color=yellow>New Record新紀錄!</color></size>";
        }
    }

    /// <summary>
    /// Stops before resetting anything when offline; otherwise resets the round, hides the start
    /// panel and bounces the game panel in.
    /// </summary>
    public void ShowGame()
    {
        soundmgr.instance.PlaySoundStartGameBtn();

        if (!CheckInternet())
        {
            return;
        }

        StartGame();
        HideAllPanel();
        StartPanel.SetActive(false);

        GamePanel.SetActive(true);
        GamePanel.transform.localScale = new Vector3(0, 0, 0);
        Tweener t = GamePanel.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        t.SetEase(Ease.OutBounce);
        t.SetLoops(1);

        soundmgr.instance.PlayMusicFight();
    }

    public void ShowBonus()
    {
        soundmgr.instance.PlaySoundBtnClick();

        if (!CheckInternet())
        {
            return;
        }

        admobdemo.instance.showbonusad();
    }

    /// <summary>
    /// Continues an ended round: the old countdown stops, a new one replays Ready/GO with 10
    /// seconds added to what sectext shows, and heart gains one, from 0 back to 1.
    /// </summary>
    public void BonusOK() //do next-step.
    {
        admobdemo.instance.hidebanner();

        if (SecCo != null)
        {
            StopCoroutine(SecCo);
        }
        SecCo = StartCoroutine(SecondCount(10, false));
        EndPanel.SetActive(false);
        heart++; // 增加生命.
        bContinue = true;
    }

    /// <summary>
    /// Stops the countdown, returns to the start screen, shows the points earned this round and
    /// saves skills.
    /// </summary>
    public void QuitGame()
    {
        admobdemo.instance.hidebanner();
        soundmgr.instance.PlaySoundBtnClick();
        if (SecCo != null)
        {
            StopCoroutine(SecCo);
            SecCo = null;
        }
        HideAllPanel();
        ShowPointPanel();
        skill.instance.Save();
        soundmgr.instance.PlayMusicHome();
    }

    public void QuitApp()
    {
        Application.Quit();
    }

    public void ShowPointPanel()
    {
        // Passes true so closing the message returns to the start screen.
        MessagePanel.instance.Show(string.Format(PointMsgFormat, getpoint), true);
    }

    public void ShowSkillPanel()
    {
        soundmgr.instance.PlaySoundBtnClick();

        if (!CheckInternet())
        {
            return;
        }

        SkillPanel.SetActive(true);
        skill.instance.Show();
    }

    public void ShowTopPanel()
    {
        soundmgr.instance.PlaySoundBtnClick();

        if (!CheckInternet())
        {
            return;
        }

        admobdemo.instance.showbanner();

        RankPanel.SetActive(true);
        toprank.instance.GetDayTop();
    }
    public void ShowNamePanel()
    {
        soundmgr.instance.PlaySoundBtnClick();

        NamePanel.SetActive(true);
        setname.instance.inputfield.text = Player.Name;
    }

    /// <summary>
    /// Looks up the child named Image on the audio button on each call; a volume of 0 counts as
    /// muted.
    /// </summary>
    public void CheckAudioIcon()
    {
        Image img = AudioBtn.transform.Find("Image").GetComponent<Image>();
        if (AudioListener.volume == 0)
        {
            img.sprite = AudioOff;
        }
        else
        {
            img.sprite = AudioOn;
        }
    }

    /// <summary>
    /// Toggles between 0 and full volume and saves the choice that Awake reads back.
    /// </summary>
    public void SwithAudio()
    {
        soundmgr.instance.PlaySoundBtnClick();

        if (AudioListener.volume > 0)
        {
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("KillMonster_SoundMute", 1);
        }
        else
        {
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("KillMonster_SoundMute", 0);
        }
        PlayerPrefs.Save();
        CheckAudioIcon();
    }

    /// <summary>
    /// Listeners are replaced on every call, so Yes quits the round during play and quits the app
    /// otherwise.
    /// </summary>
    public void ShowAsk(bool bInGame = false)
    {
        AskPanel.SetActive(true);
        Button yes_btn = AskPanel.transform.Find("Image/Yes").GetComponent<Button>();
        Button no_btn = AskPanel.transform.Find("Image/No").GetComponent<Button>();
        if (bInGame)
        {
            yes_btn.onClick.RemoveAllListeners();
            yes_btn.onClick.AddListener(QuitGame);
            no_btn.onClick.RemoveAllListeners();
            no_btn.onClick.AddListener(CloseAsk);
        }
        else
        {
            yes_btn.onClick.RemoveAllListeners();
            yes_btn.onClick.AddListener(QuitApp);
            no_btn.onClick.RemoveAllListeners();
            no_btn.onClick.AddListener(CloseAsk);
        }
    }

    public void CloseAsk()
    {
        AskPanel.SetActive(false);
    }

    /// <summary>
    /// Escape closes the topmost layer first: the ask dialog, then the name, rank, skill or message
    /// panel; from the end panel it quits the round, and from the game or start panel it opens the
    /// matching quit prompt.
    /// </summary>
    void Update()
    {
        //This is Android only.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AskPanel.activeSelf)
            {
                CloseAsk();
            }
            else
            {
                if (NamePanel.activeSelf)
                {
                    HideAllPanel();
                }
                else if (RankPanel.activeSelf)
                {
                    HideAllPanel();
                    admobdemo.instance.hidebanner();
                }
                else if (SkillPanel.activeSelf)
                {
                    HideAllPanel();
                }
                else if (MsgPanel.activeSelf)
                {
                    MessagePanel.instance.close();
                }
                else if (EndPanel.activeSelf)
                {
                    QuitGame();
                }
                else if (GamePanel.activeSelf)
                {
                    ShowAsk(true);
                }
                else if (StartPanel.activeSelf)
                {
                    ShowAsk();
                }
            }
        }
    }
}
