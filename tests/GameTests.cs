/*
 * Plays the game through GameScene, which builds the example's scene, waits game time, enters a
 * bomb, clicks panel buttons and reports the screen as text under keys such as "panel", "timer"
 * and "lamps lit". Approach skips the comic through the saved ComisShown setting and opens a
 * bomb's panel. Watch records one showing of the Simon sequence, and Play clicks it back. The
 * engine's objects and the PlayerPrefs file are shared by every test, so each test builds its own
 * scene or resets the engine first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game, played on the example's scene as the example plays them.
public class GameTests
{
    private GameScene _scene;

    private string Screen(string key) => _scene.Screen()[key];
    private string Comic() => Screen("comic") + ", " + Screen("time") + ", " + Screen("music");
    /// <summary>
    /// The timer reads as mm:ss, so "01:30" gives 1 * 60 + 30 = 90 seconds.
    /// </summary>
    private float TimerSeconds() => int.Parse(Screen("timer").Substring(0, 2)) * 60 + int.Parse(Screen("timer").Substring(3));
    /// <summary>
    /// The lowest button from 1 to 4 that is not the given one: "1" gives 2, and any other gives 1.
    /// </summary>
    private static int Wrong(string button) => Enumerable.Range(1, 4).First(i => i.ToString() != button);

    // a later start, the comic seen, and the player at bomb n with its panel open
    private void Approach(int bomb, bool start = true)
    {
        // With start false the scene already built is kept, so a second bomb is entered in the
        // same game.
        if (start)
        {
            PlayerPrefs.SetInt("ComisShown", 1);
            _scene = GameScene.Build();
            _scene.Wait(GameScene.Frame);
        }
        Assert.True(_scene.Enter(bomb));
        _scene.Wait(1.6f);
    }

    // one showing of the sequence behind the lock: the buttons in the order they light up
    private List<string> Watch()
    {
        var sequence = new List<string>();
        var lit = Screen("buttons lit").Split(' ');
        // Waits frame by frame until the panel has locked and then unlocked again. A cap of 600 s
        // of game time stops a panel that never does so from hanging the test. Only frames while
        // locked are recorded.
        for (bool locked = false; (!locked || Screen("panel").EndsWith("locked")) && Time.time < 600;)
        {
            _scene.Wait(GameScene.Frame);
            locked |= Screen("panel").EndsWith("locked");
            var now = Screen("buttons lit").Split(' ');
            if (locked)
                sequence.AddRange(now.Except(lit).Where(b => b != "none"));
            lit = now;
        }
        return sequence;
    }

    private void Play(IEnumerable<string> buttons)
    {
        foreach (var button in buttons)
            _scene.Click(int.Parse(button));
    }

    [Fact]
    public void ComicShowsItsPagesWithTimePausedOnceAndIsSkippedOnTheNextStart()
    {
        // With no saved settings the comic shows as on a first start.
        PlayerPrefs.DeleteAll();
        _scene = GameScene.Build();
        var shown = new List<string>();
        for (int page = 1; page <= 4; page++)
        {
            _scene.Wait(GameScene.Frame);
            shown.Add(Comic());
            // A click for the next frame turns the page; by the fourth frame the comic is closed
            // and time and music run again.
            Engine.PressMouseButton(0);
        }
        var pages = new[] { 1, 2, 3 }.Select(i => XLocalization.Get("comix_" + i) + ", paused, stopped");
        Assert.Equal(pages.Append("closed, running, playing"), shown);

        // A new build reads ComisShown from the settings file the first start wrote, so the comic
        // is skipped.
        _scene = GameScene.Build();
        _scene.Wait(GameScene.Frame);
        Assert.Equal("closed, running, playing", Comic());
    }

    [Fact]
    public void ApproachTakesControlTurnsToTheBombAndOpensThePanelWithTheQuestsTime()
    {
        Approach(1);
        Assert.Equal("off", Screen("control"));
        Assert.Equal("mesh off, marker off, bomb on", Screen("bomb 1"));
        var toBomb = _scene.bombs[0].transform.position - _scene.player.transform.position;
        // Only the horizontal turn counts, within 3 degrees.
        toBomb.y = 0;
        Assert.InRange(Quaternion.Angle(_scene.player.transform.rotation, Quaternion.LookRotation(toBomb)), 0, 3);
        Assert.Equal("open, hint shown, locked", Screen("panel"));
        Assert.InRange(TimerSeconds(), _scene.quest.time - 1, _scene.quest.time + 1);
    }

    [Fact]
    public void SimonShowsAGrowingSequenceALampAStageIgnoresClicksMeanwhileAndWinsAfterThree()
    {
        Approach(1);
        var shown = new List<List<string>>();
        // These are the lamps lit when each stage begins: none before the first, then one more per
        // stage won.
        foreach (var lamps in new[] { "none", "1", "1 2" })
        {
            shown.Add(Watch());
            Assert.Equal(lamps, Screen("lamps lit"));
            Assert.Equal(lamps == "none" ? "open, hint shown" : "open", Screen("panel"));
            Play(shown.Last());
            if (lamps != "1 2")
                _scene.Click(Wrong(shown[0][0]));
        }
        // Each showing repeats the one before and adds one button.
        Assert.Equal(shown[2].Take(1), shown[0]);
        Assert.Equal(shown[2].Take(2), shown[1]);
        Assert.Equal(3, shown[2].Count);
        _scene.Wait(0.1f);
        // A click after the third stage is won changes no lamp, and half a second later the panel
        // has closed.
        _scene.Click(1);
        Assert.Equal("1 2 3", Screen("lamps lit"));
        _scene.Wait(0.5f);
        Assert.Equal("closed", Screen("panel"));
    }

    [Fact]
    public void WrongMoveCostsFifteenSecondsOnTimerAndQuestIgnoresClicksMeanwhileAndStartsOver()
    {
        Approach(1);
        var first = Watch();
        float before = _scene.quest.time;
        _scene.Click(Wrong(first[0]));
        // This second wrong click, 0.3 s after the first, falls while the quest ignores clicks.
        _scene.Wait(0.3f);
        _scene.Click(Wrong(first[0]));
        _scene.Wait(1.7f);
        // 17 s is one forfeit of 15 s plus the 2 s waited (0.3 + 1.7), so the second click cost
        // nothing.
        Assert.InRange(_scene.quest.time, before - 17.1f, before - 16.9f);
        Assert.InRange(TimerSeconds(), _scene.quest.time - 1, _scene.quest.time + 1);
        // The sequence starts over with a single button.
        Assert.Single(Watch());
    }

    [Fact]
    public void WrongItemInTheMiddleOfAStageCostsTimeOnceTheBlinkEndsAndPutsTheLampsOut()
    {
        Approach(1);
        Play(Watch());
        var second = Watch();
        _scene.Click(int.Parse(second[0]));
        // quest.time runs down with game time, so at any later moment before - Time.time is what
        // it would read with no forfeit.
        float before = _scene.quest.time + Time.time;
        _scene.Click(Wrong(second[1]));
        _scene.Wait(1);
        _scene.Click(Wrong(second[1]));
        _scene.Wait(2);
        // Three seconds after the wrong item no forfeit has been taken yet. Once the next
        // single-button showing has been watched, exactly 15 s are gone and every lamp is out.
        Assert.InRange(_scene.quest.time, before - Time.time - 0.1f, before - Time.time + 0.1f);
        Assert.Single(Watch());
        Assert.InRange(_scene.quest.time, before - Time.time - 15.1f, before - Time.time - 14.9f);
        Assert.Equal("none", Screen("lamps lit"));
    }

    [Fact]
    public void LitLampsStayLitWhileTheOthersFadeOut()
    {
        Approach(1);
        Watch();
        var lamps = Object.FindObjectOfType<PanelLamps>();
        // Progress is set directly. Lamps above it fade: lamp 2 still lights 1 s after Progress
        // drops to 1, but it is out 5 s later.
        lamps.Progress = 2;
        _scene.Wait(10);
        Assert.Equal("1 2", Screen("lamps lit"));
        lamps.Progress = 1;
        _scene.Wait(1);
        Assert.Equal("1 2", Screen("lamps lit"));
        _scene.Wait(5);
        Assert.Equal("1", Screen("lamps lit"));
    }

    [Fact]
    public void DefusingClosesThePanelStandsUpAndTheLastBombCompletesTheQuest()
    {
        Approach(1);
        foreach (var bomb in new[] { 1, 2 })
        {
            if (bomb == 2)
                Approach(2, false);
            // Defuses the open bomb straight away through InspectorComplete instead of playing the
            // sequence.
            Object.FindObjectOfType<SimonGame>().InspectorComplete();
            _scene.Wait(0.6f);
            // The first of two bombs leaves the quest running and the second completes it; control
            // comes back 1.5 s later.
            Assert.Equal("closed, off, " + (bomb == 1 ? "running" : "completed"), Screen("panel") + ", " + Screen("control") + ", " + _scene.questResult);
            _scene.Wait(1.5f);
            Assert.Equal("on", Screen("control"));
        }
    }

    [Fact]
    public void TimeOutFailsTheQuestAndBlowsUpTheBombs()
    {
        Approach(2);
        // The quest's remaining time runs out 0.1 s before this wait ends.
        _scene.Wait(_scene.quest.time + 0.1f);
        Assert.Equal("failed, closed, on, 2", _scene.questResult + ", " + Screen("panel") + ", " + Screen("control") + ", " + Screen("explosions"));
        Assert.Equal("mesh off, marker off, bomb off", Screen("bomb 2"));
        // The explosions are gone 2 s later.
        _scene.Wait(2);
        Assert.Equal("0", Screen("explosions"));
    }

    [Fact]
    public void QuestFailsAtZeroAfterItsForfeitsAndNotOnceCompleted()
    {
        var results = new List<bool>();
        // OnQuestCompleted is a static event, so the handler is removed again before the last
        // check.
        GTAQuestSystem.OnQuestCompleted += results.Add;
        Engine.Reset();
        var failing = new GameObject("Quest").AddComponent<BaseQuest>();
        var completed = new GameObject("Done").AddComponent<BaseQuest>();
        failing.time = completed.time = 10;
        // DecreasedTime(9) leaves 1 s of the 10. At 0.9 s nothing has been reported, and the
        // completed quest reports true. At 1.1 s the failing quest reports false once, and the 20
        // s step does not repeat it; the completed quest never reports false.
        failing.DecreasedTime(9);
        Engine.Step(0.9f);
        completed.Completed(true);
        Assert.Equal(new[] { true }, results);
        Engine.Step(0.2f);
        Engine.Step(20);
        GTAQuestSystem.OnQuestCompleted -= results.Add;
        Assert.Equal(new[] { true, false }, results);
    }
}
