/*
 * The xUnit tests drive the capture plug-in through the game's own calls: ICatch for a catch,
 * IShowSeizeEnd for the results, and RecordController for saving and loading. They then check the
 * character table, the plug-in's three static collections, BattleController.seizeUnits, the ES3
 * files and the printed lines. The static constructor adds the plug-in once. The instance
 * constructor runs before every test and resets the files, the collections and the game, so no
 * test depends on another's leftovers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BossCaptureMod;
using UnityEngine;
using Xunit;

// The plug-in keeps static state and its patches are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test goes through the plug-in as the host joins it: added once with AddComponent, whose
/// Awake applies the patches, then the game's own methods on the stand-ins.
/// </summary>
public class PluginTests
{
    /// <summary>
    /// Each test gets a new instance, so this writer holds only the lines printed during that one
    /// test.
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    private readonly RecordController game = new RecordController();
    private readonly Character actor, boss;

    /// <summary>
    /// Runs once, before the first instance is made, so every test shares the one plug-in that was
    /// added here.
    /// </summary>
    static PluginTests() { new GameObject("BepInEx").AddComponent<BossCapturePlugin>(); }

    public PluginTests()
    {
        // Removes both the Slot and the Break files left by earlier tests, so the KeyExists and
        // File.Exists checks see only this test's saves.
        foreach (string file in Directory.GetFiles(".", "BossCapture_*.cf")) File.Delete(file);
        BossCapturePlugin.capturedBossMapping.Clear();
        BossCapturePlugin.recentlyCapturedClones.Clear();
        BossCapturePlugin.cloneStatsBackup.Clear();
        // StartGame also empties the static seizeUnits list, which would otherwise carry over from
        // the last test.
        Host.StartGame();
        actor = Host.Pilot(301, 0, 1001, 5);
        boss = Host.Pilot(200, 1, 1002, 12);
        // Capture starts only after setup, so anything printed during setup stays out of the
        // checks.
        Console.SetOut(output);
    }

    /// <summary>
    /// StartCoroutine runs the catch to its end before returning, so the caller can inspect the
    /// battle's map and state right away.
    /// </summary>
    private BattleController Catch(Character target, int catchRate)
    {
        BattlePlayerGroupCatchState state = Host.Battle(actor, target, catchRate);
        state.StartCoroutine(state.ICatch());
        return state.owner;
    }

    /// <summary>
    /// Id n sits at index n - 1, so index 1799 in the tests below is clone 1800.
    /// </summary>
    private static Character Table(int id) => Informations.Instance.GetCharacter(id);

    [Fact]
    public void CaptureOfBossClonesItIntoFirstFreeSlotFrom1800()
    {
        // Taking id 1800 first means the first free slot is 1801.
        Host.Pilot(1800, 0, 1001, 1);
        BattleController battle = Catch(boss, 100);

        Character clone = Table(1801);
        Assert.NotSame(boss, clone);
        Assert.Equal((1801, boss.name, boss.maneuver, boss.level), (clone.id, clone.name, clone.maneuver, clone.joinLv));
        Assert.Equal(1801, BossCapturePlugin.capturedBossMapping[200]);
        Assert.Equal(new[] { 1801 }, BossCapturePlugin.recentlyCapturedClones);
        Assert.Equal((200, 1801), (Informations.Instance.GetCustom(200).id, Informations.Instance.GetCustom(1801).id));
        Unit unit = battle.GetTile(battle.selectPoint).group.Troops[0].unit;
        // The seize entry is expected to be the target troop's unitType and Level, 7 and 12 / 4 =
        // 3.
        Assert.Equal(new[] { unit.unitType, unit.Level }, Assert.Single(BattleController.seizeUnits));
        Assert.Contains("TalkShort 200: ...I will surrender my mech and biometric data.", output.ToString());
        Assert.IsType<BattlePlayerTurnState>(battle.state);
    }

    [Fact]
    public void CaptureOfBossAlreadyClonedMakesNoClone()
    {
        // Marks the boss as already cloned to 1900, so this capture must add no mapping and no
        // seize entry.
        BossCapturePlugin.capturedBossMapping[200] = 1900;
        Catch(boss, 100);

        Assert.Null(Table(1800));
        Assert.Equal(1900, Assert.Single(BossCapturePlugin.capturedBossMapping).Value);
        Assert.Empty(BattleController.seizeUnits);
    }

    [Fact]
    public void CaptureOfPilotAbove200RecruitsWithoutClone()
    {
        Catch(Host.Pilot(201, 0, 1001, 6), 100);

        Assert.Null(Table(1800));
        Assert.Empty(BossCapturePlugin.capturedBossMapping);
        Assert.Single(BattleController.seizeUnits);
    }

    [Fact]
    public void FailedCaptureMakesNoClone()
    {
        // At rate 0 the catch is expected to fail, and the RemoveBuff 4 line is the trace that
        // shows it.
        Catch(boss, 0);

        Assert.Null(Table(1800));
        Assert.Empty(BossCapturePlugin.capturedBossMapping);
        Assert.Contains("RemoveBuff 4", output.ToString());
    }

    [Fact]
    public void ResultsAfterWinAddEachCloneToRosterOnceAndShowIt()
    {
        Catch(boss, 100);
        BattleController battle = Catch(Host.Pilot(151, 0, 1001, 6), 100);
        // Adding 1800 by hand before the results checks that the results don't add it a second
        // time.
        PlayData.Instance.characters.Add(1800);
        battle.isWin = true;
        BattleEndUIController ui = Host.ResultsScreen(battle);

        Assert.Equal(new[] { 1800, 1801 }, PlayData.Instance.characters);
        LanguageCollect menu = LanguageCollect.Instance;
        // Expected line: "Ace", then the boss's name in orange, then "has joined!".
        Assert.Contains($"Text: {menu.GetMenuName(213)} <color=#ffa500ff>{menu.GetMenuName(boss.name)}</color> {menu.GetMenuName(2504)}", output.ToString());
        // The results screen made one child per seized unit, and this expects all of them to be
        // removed.
        Assert.Equal(0, ui.seizeContent.childCount);
        Assert.Empty(BossCapturePlugin.recentlyCapturedClones);
    }

    [Fact]
    public void ResultsAfterLossAddNothing()
    {
        // isWin is left false here.
        Host.ResultsScreen(Catch(boss, 100));

        Assert.Empty(PlayData.Instance.characters);
        Assert.Empty(BossCapturePlugin.recentlyCapturedClones);
    }

    [Fact]
    public void SlotSaveThenLoadRebuildsCloneWithSavedStats()
    {
        Catch(boss, 100);
        Character clone = Table(1800);
        (clone.level, clone.exp, clone.melee, clone.shoot, clone.reaction, clone.leadship, clone.maneuver) = (20, 340, 55, 60, 48, 51, 42);
        game.SaveGame(4);
        Informations.Instance.characterTable[1799] = null;
        game.LoadGame(4);

        Assert.All(new[] { "BossCaptureMapping", "BossCaptureRecently", "BossCaptureStats" }, key => Assert.True(ES3.KeyExists(key, "BossCapture_Slot4.cf")));
        Character loaded = Table(1800);
        Assert.NotSame(clone, loaded);
        Assert.Equal((1800, boss.name), (loaded.id, loaded.name));
        Assert.Equal(new[] { 20, 340, 55, 60, 48, 51, 42 }, new[] { loaded.level, loaded.exp, loaded.melee, loaded.shoot, loaded.reaction, loaded.leadship, loaded.maneuver });
    }

    [Fact]
    public void BreakSaveAndLoadUseTheBreakFile()
    {
        Catch(boss, 100);
        game.SaveBreak();
        Informations.Instance.characterTable[1799] = null;
        game.LoadBreak();

        Assert.True(File.Exists("BossCapture_Break.cf"));
        Assert.Empty(Directory.GetFiles(".", "BossCapture_Slot*.cf"));
        Assert.Equal(boss.name, Table(1800).name);
    }

    [Fact]
    public void StatsTextOfSixFieldsKeepsManeuverAndShorterTextIsIgnored()
    {
        Character other = Host.Pilot(151, 0, 1001, 6);
        // Writes the plug-in keys directly. Clone 1800 gets six fields, so its maneuver is
        // expected to stay the boss's. Clone 1801 gets five fields, so its entry is expected to be
        // ignored and it keeps pilot 151's values.
        ES3.Save("BossCaptureMapping", new Dictionary<int, int> { [200] = 1800, [151] = 1801 }, "BossCapture_Slot5.cf");
        ES3.Save("BossCaptureStats", new Dictionary<int, string> { [1800] = "20,340,55,60,48,51", [1801] = "20,340,55,60,48" }, "BossCapture_Slot5.cf");
        game.LoadGame(5);

        Assert.Equal((20, 51, boss.maneuver), (Table(1800).level, Table(1800).leadship, Table(1800).maneuver));
        Assert.Equal((other.level, other.melee), (Table(1801).level, Table(1801).melee));
    }

    [Fact]
    public void SlotWithoutPluginKeysLeavesNothingFromSlotLoadedBefore()
    {
        Catch(boss, 100);
        game.SaveGame(1);
        game.LoadGame(1);
        // Slot 2 has no plug-in file, so everything slot 1 put into the collections is expected to
        // be gone.
        game.LoadGame(2);

        Assert.Empty(BossCapturePlugin.capturedBossMapping);
        Assert.Empty(BossCapturePlugin.recentlyCapturedClones);
        Assert.Empty(BossCapturePlugin.cloneStatsBackup);
    }

    [Fact]
    public void LoadKeepsCloneEntryAlreadyPresent()
    {
        Catch(boss, 100);
        game.SaveGame(3);
        // Fills id 1800 before the load, which is expected to leave this object in place.
        Character present = Host.Pilot(1800, 0, 1001, 30);
        game.LoadGame(3);

        Assert.Same(present, Table(1800));
    }

    [Fact]
    public void CaptureShowsExpPanelWhenExpRisesAndLevelUpPanelOnlyWhenLevelRises()
    {
        Catch(Host.Pilot(201, 0, 1001, 6), 100);
        string expOnly = output.ToString();
        // Exp 90 is close to the 100 that Character.CheckLevelUp turns into a level, so this
        // second catch is expected to raise the level by one.
        actor.exp = 90;
        BattlePlayerGroupCatchState state = Host.Battle(actor, Host.Pilot(202, 0, 1001, 6), 100);
        state.StartCoroutine(state.ICatch());

        Assert.Contains("IGetEXPShow from exp 0", expOnly);
        Assert.DoesNotContain("LevelUp", expOnly);
        Assert.Contains("LevelUp +1 +0", output.ToString());
        Assert.Contains("ShowDirect", output.ToString());
        // Rewired's player 0 reports every button as pressed, so the first frame of the wait
        // clears levelUpCheck.
        Assert.False(state.levelUpCheck);
    }

    [Fact]
    public void CaptureThatEndsTheBattleLeavesTheStateUnchanged()
    {
        BattlePlayerGroupCatchState state = Host.Battle(actor, boss, 0);
        // With BattleEnd set, the catch is expected to leave the state unset and to print no
        // ActionOver line.
        state.owner.BattleEnd = true;
        state.StartCoroutine(state.ICatch());

        Assert.Null(state.owner.state);
        Assert.DoesNotContain("ActionOver", output.ToString());
    }

    [Fact]
    public void CustomLanguageIsNotRegisteredWithoutMenuTable()
    {
        LanguageCollect.Instance = new LanguageCollect();
        // menuName is null here, and the test expects it to stay null.
        BossCapturePlugin.SetupCustomLanguage();

        Assert.Null(LanguageCollect.Instance.menuName);
    }
}
