/*
 * Checks the rules the job tests rest on. RoundRuleTests starts each test in a long round and uses
 * Until to reach a given kind of picture before answering. RuleTests checks the exp table, packet
 * building and the server's ranking directly, with no scene.
 */
using System;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RoundRuleTests : GameTest
{
    public RoundRuleTests()
    {
        Prefs("KillMonster_DefExp", 201000); // Def LV200: a round long enough to meet every kind of picture
        Start();
        Round();
    }

    [Theory]
    [InlineData("people", "Attack")]
    [InlineData("monster", "Pass")]
    public void AWrongAnswerLosesTheRound(string kind, string button)
    {
        // Attacking a person or passing a monster ends the round.
        Until(kind);
        Do(button);
        Do("wait 1.1");
        Assert.True(game.EndPanel.activeSelf);
    }

    [Fact]
    public void PassingAPersonScores()
    {
        int combo = Until("people");
        int before = Score;
        Do("Pass");
        Do("wait 1.1");
        // Passing a person scores like attacking a monster: 1000 plus 100 for each step of the
        // combo.
        Assert.Equal(1000 + 100 * (combo + 1), Score - before);
        Assert.False(game.EndPanel.activeSelf);
    }

    [Fact]
    public void ATreasureIsPickedUpAsManyTimesAsItsCountThenMovesOn()
    {
        Until("treasure");
        int count = int.Parse(game.treasure_lift_text.text);
        // Every attack but the last lowers the counter by one and adds to the score.
        for (int i = 1; i < count; i++)
        {
            int before = Score;
            Do("Attack");
            Do("wait 0.9");
            Assert.True(Score > before);
            Assert.Equal((count - i).ToString(), game.treasure_lift_text.text);
        }
        Do("Attack");
        Do("wait 0.9");
        Assert.False(game.treasure_lift_text.gameObject.activeSelf);
        // Once the counter is gone, another Attack adds nothing.
        int picked = Score;
        Do("Attack");
        Do("wait 1.1");
        Assert.Equal(picked, Score);
    }
}

public class RuleTests
{
    [Fact]
    public void ExpLevelsAndPercentAtTheTablesEdges()
    {
        exp table = new GameObject("exp").AddComponent<exp>();
        Assert.Equal(0, table.GetLV(9));
        Assert.Equal(1, table.GetLV(10));
        Assert.Equal(1, table.GetLV(29));
        Assert.Equal(2, table.GetLV(30));
        // 9 is 9 of the 10 exp below LV1, so 90%; 20 is halfway from 10 to 30, so 50%.
        Assert.Equal(new Vector2(0, 90), table.GetLVInfo(9));
        Assert.Equal(new Vector2(1, 50), table.GetLVInfo(20));
        Assert.Equal(new Vector2(3, 0), table.GetLVInfo(60));
    }

    [Fact]
    public void PackUndoesItselfAndBuildLoginJoinsTheFields()
    {
        string login = new packet.Login_req().BuildLogin("Alice", "1200", "TW");
        // Login is command 1001; the fields are joined by \Km0, and \Km1 ends the packet.
        Assert.Equal("1001\\Km0Alice\\Km01200\\Km0TW\\Km1", login);
        Assert.NotEqual(login, packet.Pack(login, true));
        // Packing twice gives back the input.
        Assert.Equal(login, packet.Pack(packet.Pack(login, true)));
    }

    [Fact]
    public void TheServerRanksAndListsEachPeriodsScores()
    {
        DateTime now = DateTime.UtcNow;
        // The lambda reads the local variable, so each later assignment to now moves the server's
        // clock.
        gameserver server = new gameserver { now = () => now };
        now = now.AddDays(-10);
        // Old is 10 days back and Mid 2 days back, 8 days after Old, so neither finds earlier
        // scores in its day or week; only the month list reaches Old.
        Assert.Equal(new[] { "0", "0", "0", "0" }, server.Answer(new[] { "1001", "Old", "9000", "JP" }));
        now = now.AddDays(8);
        Assert.Equal(new[] { "0", "0", "0", "0" }, server.Answer(new[] { "1001", "Mid", "7000", "TW" }));
        now = now.AddDays(2);
        // Before New, the day list is empty and the week holds only Mid's 7000; after New, the
        // week is Mid then New, so New is at index 1.
        Assert.Equal(new[] { "0", "1", "0", "7000" }, server.Answer(new[] { "1001", "New", "5000", "US" }));
        Assert.Equal(new[] { "1,5000,New,US" }, server.Answer(new[] { "1002", "day" }));
        Assert.Equal(new[] { "1,7000,Mid,TW", "2,5000,New,US" }, server.Answer(new[] { "1002", "week" }));
        // Any period other than day or week covers 30 days, so it lists all three scores.
        Assert.Equal(new[] { "1,9000,Old,JP", "2,7000,Mid,TW", "3,5000,New,US" }, server.Answer(new[] { "1002", "month" }));
    }
}
