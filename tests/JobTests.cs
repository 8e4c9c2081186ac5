/*
 * Each test gets a fresh prefs file and the server on a free loopback port from GameTest, plays
 * through Do lines, and checks the screen text or GameController fields. Prefs written before a
 * Start are what that Start loads, and server.Answer is called directly to put scores on the
 * server before the game asks for them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// One test a job, played through the buttons as the program plays them.
public class JobTests : GameTest
{
    [Fact]
    public void FirstStartAsksTheNameThenASavedProfileLoads()
    {
        Start();
        Assert.True(game.NamePanel.activeSelf);

        // Written after the first Start, so only the second Start reads them. By the exp table in
        // RuleTests, 10, 30 and 60 are level edges: LV1, LV2 and LV3 at 0%.
        Prefs("KillMonster_AtkExp", 10);
        Prefs("KillMonster_DefExp", 30);
        Prefs("KillMonster_LukEXP", 60);
        Prefs("KillMonster_Point", 7);
        Prefs("KillMonster_SoundMute", 1);
        PlayerPrefs.SetString("KillMonster_Name", "Alice");
        PlayerPrefs.Save();
        Start();
        Assert.False(game.NamePanel.activeSelf);
        Assert.Equal("Alice", game.Player.Name);
        string screen = Do("Skill");
        Assert.Contains("Point點數: 7", screen);
        Assert.Contains("Atk攻擊力LV1(0%)", screen);
        Assert.Contains("Def防禦力LV2(0%)", screen);
        Assert.Contains("Luk幸運LV3(0%)", screen);
        Assert.Contains("sound off", screen);
    }

    [Fact]
    public void WithNoNetworkStartAsksToCheckTheConnection()
    {
        // Set after the base constructor has made the network reachable.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Contains("Please check your Internet connection", Start());
        Do("Close");
        Do("Start");
        Assert.False(game.GamePanel.activeSelf);
    }

    [Fact]
    public void ANameIsSavedAndOneWithAForbiddenCharacterIsRefused()
    {
        Start();
        Do("type Alice");
        Do("Save");
        Start();
        Assert.False(game.NamePanel.activeSelf);
        Assert.Equal("Alice", game.Player.Name);

        // "Bob!" is refused: the name panel stays open, and after a restart the saved name is
        // still Alice.
        Do("Name");
        Do("type Bob!");
        Do("Save");
        Assert.True(game.NamePanel.activeSelf);
        Start();
        Assert.Equal("Alice", game.Player.Name);
    }

    [Fact]
    public void ARoundCountsDownFromThirtyPlusDefAndAttackingMonstersScores()
    {
        // Def exp 10 is LV1, so the round timer starts at 30 + 1 = 31.
        Prefs("KillMonster_DefExp", 10);
        Start();
        Round();
        Assert.Equal("31", game.sectext.text);

        int combo = Until("monster");
        int before = Score;
        Do("Attack");
        Do("wait 1.1");
        // Each step of the combo adds 100; if two people were passed first, combo is 2 and the
        // attack scores 1000 + 100 * 3 = 1300.
        Assert.Equal(1000 + 100 * (combo + 1), Score - before);
        Assert.Equal(1, game.Player.Point);

        // The combo keeps the monster just attacked, plus whatever was answered before the next
        // monster.
        combo += 1 + Until("monster");
        before = Score;
        Do("Attack");
        Do("wait 1.1");
        Assert.Equal(1000 + 100 * (combo + 1), Score - before);

        // Longer than any timer left, so the round must have ended.
        Do("wait 40");
        Assert.True(game.EndPanel.activeSelf);
        Assert.Equal("0", game.sectext.text);
    }

    [Fact]
    public void TheEndPanelShowsTheServersRanksAndANewRecord()
    {
        // Bob's 5000 is already on the day and week lists, so the 1100 that follows ranks below
        // it. The server returns index 1, and the panel shows 2.
        server.Answer(Login("Bob", 5000));
        Start();
        Round();
        Do("wait 29");
        Assert.Equal("1", game.sectext.text);
        Correct(); // the time runs out while the score counts up
        Assert.Equal("Score分數\n1100", game.EndPanel_Score.text);
        Assert.Equal("Your D Rank你的日排名\n2", game.EndPanel_RankD.text);
        Assert.Equal("Your W Rank你的週排名\n2", game.EndPanel_RankW.text);

        Do("Home");
        Do("Close");
        Round();
        // Plays until the score passes Bob's 5000, the day's best before this login, so day rank 1
        // comes with the New Record mark.
        while (Score <= 5000)
        {
            Correct();
        }
        Do("wait 40");
        Assert.Equal("Score分數\n" + Score, game.EndPanel_Score.text);
        Assert.Equal("Your D Rank你的日排名\n1<size=32><color=yellow>New Record新紀錄!</color></size>", game.EndPanel_RankD.text);
    }

    [Fact]
    public void BonusGivesTenSecondsAndALifeOncePerRound()
    {
        Start();
        Round();
        // Attacking a person is a wrong answer and ends the round.
        Until("people");
        Do("Attack");
        Do("wait 1.1");
        Assert.True(game.EndPanel.activeSelf);
        int left = int.Parse(game.sectext.text);

        // Bonus closes the end panel; after the 2.5 s countdown the timer reads 10 more than when
        // the round ended.
        Do("Bonus");
        Assert.False(game.EndPanel.activeSelf);
        Do("wait 2.5");
        Assert.Equal(left + 10, int.Parse(game.sectext.text));
        Correct();
        Assert.False(game.EndPanel.activeSelf);

        // Lets this round run out; a second Bonus in the same round is refused.
        Do("wait 60");
        Assert.Contains("Bonus can't be clicked", Do("Bonus"));
    }

    [Fact]
    public void HomeShowsAndSavesThePointsWon()
    {
        Start();
        Round();
        Until("monster");
        Do("Attack");
        Do("wait 40");
        Assert.Contains("PointMsg: Get Point獲得點數 1", Do("Home"));
        Start();
        Assert.Equal(1, game.Player.Point);
    }

    [Fact]
    public void PointsBuySkillsWhenThereAreEnough()
    {
        Prefs("KillMonster_Point", 15);
        Start();
        Do("Skill");
        // 15 points buy 10 exp: Atk goes from 0 to 10, which is LV1 at 0%, and 5 points are left.
        Assert.Contains("Atk攻擊力LV1(0%)", Do("AtkAdd10"));
        // 11 exp is 1 of the 20 between LV1 (10) and LV2 (30), so 5%; 4 points are left.
        string screen = Do("AtkAdd1");
        Assert.Contains("Atk攻擊力LV1(5%)", screen);
        Assert.Contains("Point點數: 4", screen);
        // 4 points are not enough for 10 exp, so nothing changes.
        screen = Do("DefAdd10");
        Assert.Contains("Point點數: 4", screen);
        Assert.Contains("Def防禦力LV0(0%)", screen);
        Start();
        Assert.Equal(11, game.Player.AtkEXP);
    }

    [Fact]
    public void RankingsListTheServersRowsAndKeepThemForAnHour()
    {
        server.Answer(Login("Alice", 3000));
        server.Answer(Login("Bob", 5000));
        Start();
        // Rows come in the server's order, best first; each row is also saved in prefs as the
        // server sent it.
        Assert.Contains("no: 1\n  score: 5000\n  name: Bob\n  country: TW\n  no: 2\n  score: 3000\n  name: Alice\n", Do("Rank"));
        Assert.Equal("1,5000,Bob,TW", PlayerPrefs.GetString("KillMonster_TopDay_1"));

        // Carol joins after the day list was fetched, so Day still shows the kept rows. Month is
        // fetched here for the first time and does include her.
        server.Answer(Login("Carol", 9000));
        Assert.DoesNotContain("Carol", Do("Day"));
        Assert.Contains("WeekTop週排行榜", Do("Week"));
        Assert.Contains("no: 1\n  score: 9000\n  name: Carol\n", Do("Month"));
    }

    [Fact]
    public void AudioMutesAndTheChoiceSurvivesARestart()
    {
        Start();
        // The mute shows AudioOff, and the next Start loads it as sound off.
        Assert.Contains("Image: AudioOff (alpha 1)", Do("Audio"));
        Assert.Contains("sound off", Start());
        string screen = Do("Audio");
        Assert.Contains("music: homebgm", screen);
        Assert.Contains("Image: AudioOn (alpha 1)", screen);
    }

    [Fact]
    public void BackClosesTheAskFirstThenThePanelAndAsksBeforeQuitting()
    {
        Start();
        // With no name panel the first back closes it, then the skill panel; in a round it first
        // asks, and a second back only closes the question.
        Do("back");
        Assert.False(game.NamePanel.activeSelf);
        Do("Skill");
        Do("back");
        Assert.False(game.SkillPanel.activeSelf);

        Round();
        Do("back");
        Assert.True(game.AskPanel.activeSelf);
        Do("back");
        Assert.False(game.AskPanel.activeSelf);
        Assert.True(game.GamePanel.activeSelf);
        Do("back");
        Assert.Contains("Get Point獲得點數", Do("Yes"));
        Assert.False(game.GamePanel.activeSelf);

        // Quitting is seen through Application.quitting, which fires after the home screen's back
        // and Yes.
        bool quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Do("Close");
        Do("back");
        Do("Yes");
        Application.quitting -= quitting;
        Assert.True(quit);
    }

    [Fact]
    public void ANewerVersionShowsANoticeThatOpensTheStore()
    {
        server.version = "2.0";
        server.url = "https://store.example/killmonster";
        Assert.Contains("New Version新版本 2.0", Start());
        // OpenURL is seen only as console output, so Console.Out is caught while Close runs and
        // put back before the asserts.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Do("Close");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://store.example/killmonster", output.ToString());
    }
}
