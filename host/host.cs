// The start of KillMonster here: it does Unity's part. It builds the scene in code, loads it, then reads lines:
// a button's name clicks it, "type TEXT" types into the open input field, "wait N" lets N seconds pass and "back"
// presses Escape; after each line it prints the screen.
// dotnet run --project host -- SERVERHOST PORT
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class host
{
    /// <summary>
    /// Parent of every panel; Find and Screen walk only this subtree, so Build must run before Do
    /// or Screen.
    /// </summary>
    private static Transform canvas;

    public static void Main(string[] args)
    {
        bool quit = false;
        // Application.Quit raises quitting, which ends the loop below after the current line's
        // screen is printed; the end of input ends it too.
        Application.quitting += () => quit = true;
        // The scene must be fully built first: Load collects only the behaviours present at this
        // point.
        Engine.Load(Build(args[0], int.Parse(args[1])));
        // "wait 0" runs no frame, because Run's end time equals the current time; it only prints
        // the screen as Start left it.
        Console.Write(Do("wait 0"));
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Do(line));
        }
    }

    #region [Scene]
    // The scene as Unity's inspector would fill it.
    public static GameObject Build(string serverhost, int serverport)
    {
        // Engine.Load collects behaviours depth first in child order, so the Add order below is
        // the order of Awake, Start and Update.
        GameObject scene = new GameObject("Scene");
        canvas = Add("Canvas", scene.transform).transform;
        GameController game = Add<GameController>("GameController", scene.transform);
        MessagePanel msg = Add<MessagePanel>("MessagePanel", scene.transform);
        soundmgr sound = Add<soundmgr>("soundmgr", scene.transform);
        skill sk = Add<skill>("skill", scene.transform);
        toprank top = Add<toprank>("toprank", scene.transform);
        setname name = Add<setname>("setname", scene.transform);
        Add<exp>("exp", scene.transform);
        net server = Add<net>("net", scene.transform);
        admobdemo ad = Add<admobdemo>("admobdemo", scene.transform);
        // Set before Load, so the address is in place before Awake and Start run.
        server.host = serverhost;
        server.port = serverport;

        game.people = new[] { Asset<Sprite>("people1"), Asset<Sprite>("people2"), Asset<Sprite>("people3") };
        game.monster = new[] { Asset<Sprite>("monster1"), Asset<Sprite>("monster2"), Asset<Sprite>("monster3") };
        game.treasure = Asset<Sprite>("treasure");
        game.AudioOn = Asset<Sprite>("AudioOn");
        game.AudioOff = Asset<Sprite>("AudioOff");
        game.coin = new GameObject("coin");
        game.killeff = new[] { new GameObject("killeff") };
        game.rescueeff = new[] { new GameObject("rescueeff") };

        // Panels print in the order they are added under canvas.
        Transform panel = Panel(out game.StartPanel, "StartPanel");
        Btn("Start", panel, game.ShowGame);
        Btn("Skill", panel, game.ShowSkillPanel);
        Btn("Rank", panel, game.ShowTopPanel);
        Btn("Name", panel, game.ShowNamePanel);
        game.AudioBtn = Btn("Audio", panel, game.SwithAudio).gameObject;
        // The Audio button's child Image holds the current sound sprite; Show prints it under the
        // name Image.
        Add<Image>("Image", game.AudioBtn.transform).sprite = game.AudioOn;

        panel = Panel(out game.GamePanel, "GamePanel");
        game.img = Add<Image>("img", panel);
        game.treasure_lift_text = Label("treasure_lift_text", panel);
        game.combotext = Label("combotext", panel);
        game.scoretext = Label("scoretext", panel, "0");
        game.sectext = Label("sectext", panel, "0");
        game.ReadyGO = Label("ReadyGO", panel);
        game.Attack = Btn("Attack", panel, game.AtkClick).gameObject;
        game.Pass = Btn("Pass", panel, game.RescueClick).gameObject;

        panel = Panel(out game.EndPanel, "EndPanel");
        game.EndPanel_Score = Label("EndPanel_Score", panel);
        game.EndPanel_RankD = Label("EndPanel_RankD", panel);
        game.EndPanel_RankW = Label("EndPanel_RankW", panel);
        game.EndPanel_BonusBtn = Btn("Bonus", panel, game.ShowBonus);
        Btn("Home", panel, game.QuitGame);

        panel = Panel(out game.SkillPanel, "SkillPanel");
        sk.Point = Label("Point", panel);
        sk.AtkSkillLV = Label("AtkSkillLV", panel);
        sk.DefSkillLV = Label("DefSkillLV", panel);
        sk.LukSkillLV = Label("LukSkillLV", panel);
        Btn("AtkAdd1", panel, sk.AtkAdd1Btn);
        Btn("AtkAdd10", panel, sk.AtkAdd10Btn);
        Btn("DefAdd1", panel, sk.DefAdd1Btn);
        Btn("DefAdd10", panel, sk.DefAdd10Btn);
        Btn("LukAdd1", panel, sk.LukAdd1Btn);
        Btn("LukAdd10", panel, sk.LukAdd10Btn);
        Btn("SkillBack", panel, game.HideAllPanel);

        panel = Panel(out game.RankPanel, "RankPanel");
        top.Title = Label("Title", panel);
        top.ScrollContent = Add("ScrollContent", panel).transform;
        Btn("Day", panel, top.GetDayTop);
        Btn("Week", panel, top.GetWeekTop);
        Btn("Month", panel, top.GetMonthTop);
        // RankBack carries two listeners, run in the order added: HideAllPanel, then hidebanner.
        Btn("RankBack", panel, game.HideAllPanel).onClick.AddListener(ad.hidebanner);
        // The row template is not under canvas, so it never prints itself; each column holds a
        // Text named "text", which Show labels with the column's name.
        top.RankItem = new GameObject("RankItem");
        foreach (string column in new[] { "no", "score", "name", "country" })
        {
            Label("text", Add(column, top.RankItem.transform).transform);
        }

        panel = Panel(out game.NamePanel, "NamePanel");
        name.inputfield = Add<InputField>("InputField", panel);
        Btn("Save", panel, name.SetName);

        // The Yes and No buttons sit one level down, inside an Image object, and get no listener
        // here.
        panel = Add("Image", Panel(out game.AskPanel, "AskPanel")).transform;
        Btn("Yes", panel, null);
        Btn("No", panel, null);

        panel = Panel(out game.MsgPanel, "MsgPanel");
        game.PointMsg = Label("PointMsg", panel);
        Btn("Close", panel, msg.close);

        sound.homebgm = Asset<AudioClip>("homebgm");
        sound.fightbgm = Asset<AudioClip>("fightbgm");
        sound.StartGameBtnAudio = Asset<AudioClip>("StartGameBtnAudio");
        sound.BtnClickAudio = Asset<AudioClip>("BtnClickAudio");
        sound.BtnClickAudio2 = Asset<AudioClip>("BtnClickAudio2");
        sound.CancleAudio = Asset<AudioClip>("CancleAudio");
        sound.GoldAudio = Asset<AudioClip>("GoldAudio");
        // Both sources live under soundmgr's own object; Screen reads the clip name of music.
        sound.music = Add<AudioSource>("music", sound.transform);
        sound.effaudio = Add<AudioSource>("effaudio", sound.transform);
        return scene;
    }

    private static GameObject Add(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj;
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Add(name, parent).AddComponent<T>();
    }

    private static Transform Panel(out GameObject panel, string name)
    {
        // Needs canvas to be set, as Build does first.
        panel = Add(name, canvas);
        return panel.transform;
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    private static Button Btn(string name, Transform parent, UnityAction click)
    {
        Button button = Add<Button>(name, parent);
        // A null click leaves the button with no listener; clicking it just runs a frame.
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    // A blank placeholder for the art and the sound, with its name.
    private static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // Only the name matters: Screen prints sprite and clip names.
        return new T { name = name };
    }
    #endregion

    #region [Input]
    // Does one line of input, then returns the screen.
    public static string Do(string line)
    {
        string said = "";
        // "wait N" runs its own frames and adds none; every other line acts, then runs exactly one
        // frame. For "wait 1", Run advances 1000 ms in 20 ms frames, 50 of them.
        if (line.StartsWith("wait "))
        {
            Engine.Run(float.Parse(line.Substring(5)));
        }
        else
        {
            if (line == "back")
            {
                // The key stays down for the one frame below, where Update can see it, and is
                // cleared at that frame's end.
                Input.Press(KeyCode.Escape);
            }
            else if (line.StartsWith("type "))
            {
                // The first active field in depth-first canvas order gets the text; with none
                // open, the line is dropped without a message.
                InputField field = Find<InputField>(f => f.gameObject.activeInHierarchy);
                if (field != null)
                {
                    field.text = line.Substring(5);
                }
            }
            else
            {
                // Find takes the first button of that name, shown or hidden; if that one is hidden
                // or off, a later button of the same name is never tried.
                Button button = Find<Button>(b => b.name == line);
                if (button != null && button.gameObject.activeInHierarchy && button.interactable)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    // Covers a missing, hidden or non-interactable button alike.
                    said = line + " can't be clicked\n";
                }
            }
            Engine.Frame();
        }
        return said + Screen();
    }

    private static T Find<T>(Predicate<T> match, Transform parent = null) where T : Component
    {
        // Depth first: each child is tested, then its subtree is searched before the next sibling.
        // Hidden objects are searched too, so callers test activity themselves.
        foreach (Transform child in parent ?? canvas)
        {
            T found = child.GetComponent<T>();
            if (found == null || !match(found))
            {
                found = Find(match, child);
            }
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // Each open panel with its texts, pictures and buttons, the banner ad, and the music.
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Only panels switched on themselves print; hidden children inside them are dropped by
        // Show.
        foreach (Transform panel in canvas)
        {
            if (panel.gameObject.activeSelf)
            {
                List<string> buttons = new List<string>();
                screen.Append("[" + panel.name + "]\n");
                Show(panel, screen, buttons);
                screen.Append("  buttons: " + string.Join(" ", buttons) + "\n");
            }
        }
        // Reads admobdemo.instance, which Awake sets, so Screen needs a loaded scene.
        if (admobdemo.instance.banner.IsShowing)
        {
            screen.Append("[banner ad]\n");
        }
        // Volume 0 takes the place of the music line, whatever clip is set.
        screen.Append(AudioListener.volume == 0 ? "sound off\n" : "music: " + soundmgr.instance.music.clip.name + "\n");
        return screen.ToString();
    }

    private static void Show(Transform parent, StringBuilder screen, List<string> buttons)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Text text = child.GetComponent<Text>();
            Image image = child.GetComponent<Image>();
            InputField field = child.GetComponent<InputField>();
            Button button = child.GetComponent<Button>();
            if (text != null)
            {
                // A child named "text", as in a rank row's cells, prints under its parent's name,
                // e.g. "score: 120"; newlines become spaces so each item stays on one line.
                screen.Append("  " + (child.name == "text" ? parent.name : child.name) + ": " + text.text.Replace("\n", " ") + "\n");
            }
            // Images without a sprite are left out; alpha is printed so a faded picture can be
            // told from a shown one.
            if (image != null && image.sprite != null)
            {
                screen.Append("  " + child.name + ": " + image.sprite.name + " (alpha " + image.color.a + ")\n");
            }
            if (field != null)
            {
                screen.Append("  " + child.name + ": " + field.text + "\n");
            }
            if (button != null)
            {
                // Buttons from every depth of the panel go into one list; a non-interactable one
                // is marked (off), and Do refuses it.
                buttons.Add(button.interactable ? child.name : child.name + "(off)");
            }
            // Recurses under every shown child, buttons included, which is how the Audio button's
            // Image prints.
            Show(child, screen, buttons);
        }
    }
    #endregion
}
