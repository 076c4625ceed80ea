// Does the host's part, since neither the game nor BepInEx can be had here: the game starts,
// BepInEx loads the plug-in, a boss is captured, the battle is won, and slot 1 is saved and
// loaded. Every result comes from src/Plugin.cs through its patches.
using System;
using System.Collections.Generic;
using BossCaptureMod;
using UnityEngine;
using UnityEngine.UI;

Host.StartGame();
Character actor = Host.Pilot(301, 0, 1001, 5);
Character boss = Host.Pilot(150, 1, 1002, 12);
PlayData.Instance.characters.Add(actor.id);

Console.WriteLine("== BepInEx loads the plug-in");
new GameObject("BepInEx").AddComponent<BossCapturePlugin>();

Console.WriteLine("== The capture");
BattlePlayerGroupCatchState state = Host.Battle(actor, boss, 100);
state.StartCoroutine(state.ICatch());

Console.WriteLine("== The battle is won");
state.owner.isWin = true;
Host.ResultsScreen(state.owner);

Console.WriteLine("== The clone trains, the game saves slot 1, loses the entry and loads slot 1");
int cloneID = PlayData.Instance.characters[1];
Informations.Instance.GetCharacter(cloneID).level += 3;
RecordController game = new RecordController();
game.SaveGame(1);
Informations.Instance.characterTable[cloneID - 1] = null;
game.LoadGame(1);

Character clone = Informations.Instance.GetCharacter(cloneID);
Console.WriteLine("Roster: " + string.Join(", ", PlayData.Instance.characters));
Console.WriteLine($"Clone {clone.id}: {LanguageCollect.Instance.GetMenuName(clone.name)}, type {clone.type}, level {clone.level}, exp {clone.exp}, melee {clone.melee}, shoot {clone.shoot}, reaction {clone.reaction}, leadship {clone.leadship}, maneuver {clone.maneuver}");

/// <summary>The game's steps, as the example and the tests take them.</summary>
public static class Host
{
    /// <summary>The game starts: its singletons, with a menu table of the lines shown here.</summary>
    public static void StartGame()
    {
        Informations.Instance = new Informations();
        LanguageCollect.Instance = new LanguageCollect
        {
            menuName = new Dictionary<int, LanguageData>
            {
                [1001] = new LanguageData { EN = "Rook" },
                [1002] = new LanguageData { EN = "Vesper" },
                [213] = new LanguageData { EN = "Ace" },
                [2435] = new LanguageData { EN = "{0} is with us now." },
                [2504] = new LanguageData { EN = "has joined!" },
                [2513] = new LanguageData { EN = "Captured" },
            }
        };
        PlayData.Instance = new PlayData();
        SoundController.Instance = new SoundController();
        BattleController.seizeUnits.Clear();
    }

    /// <summary>Puts a pilot into the character table; one of type 1 gets its Custom record.</summary>
    public static Character Pilot(int id, int type, int name, int level)
    {
        Character pilot = new Character { id = id, type = type, name = name, level = level, melee = 50, shoot = 52, reaction = 44, leadship = 40, maneuver = 38 };
        Informations.Instance.GetCharacter(id); // creates the table on first use
        Informations.Instance.characterTable[id - 1] = pilot;
        if (type == 1) Informations.Instance.SetCustom(id, new Custom { id = id });
        return pilot;
    }

    /// <summary>A battle in which the actor's group tries to catch the target's, at the given rate.</summary>
    public static BattlePlayerGroupCatchState Battle(Character actor, Character target, int catchRate)
    {
        BattleController battle = new GameObject("Battle").AddComponent<BattleController>();
        battle.talkCtrl = battle.gameObject.AddComponent<TalkController>();
        battle.getEXPCtrl = new GameObject("GetEXP").AddComponent<GetEXPController>();
        battle.levelUpCtrl = new GameObject("LevelUp").AddComponent<LevelUpController>();
        battle.catchRate = catchRate;
        battle.actGroup = Group(actor);
        battle.selectPoint = new Point { x = 4, y = 7 };
        battle.map[battle.selectPoint] = new Tile { group = Group(target) };
        BattlePlayerGroupCatchState state = battle.gameObject.AddComponent<BattlePlayerGroupCatchState>();
        state.owner = battle;
        return state;
    }

    /// <summary>The results screen, with one entry per seized unit, runs its IShowSeizeEnd.</summary>
    public static BattleEndUIController ResultsScreen(BattleController battle)
    {
        BattleEndUIController ui = new GameObject("BattleEnd").AddComponent<BattleEndUIController>();
        ui.bCtrl = battle;
        ui.notice = new GameObject("Notice").transform;
        ui.noticeText = ui.notice.gameObject.AddComponent<Text>();
        ui.failNotice = new GameObject("FailNotice").transform;
        ui.failNoticeText = ui.failNotice.gameObject.AddComponent<Text>();
        ui.seizeContent = new GameObject("SeizeContent").transform;
        foreach (int[] seized in BattleController.seizeUnits) new GameObject("Seized " + seized[0]).transform.SetParent(ui.seizeContent);
        ui.characterDataCtrl = new GameObject("CharacterData").AddComponent<CharacterDataController>();
        ui.StartCoroutine(ui.IShowSeizeEnd());
        return ui;
    }

    private static Group Group(Character pilot) => new Group
    {
        Troops = { new Troop { Character = pilot, Name = LanguageCollect.Instance.GetMenuName(pilot.name), DestroyExp = 30, unit = new Unit { unitType = 7, Level = pilot.level / 4 } } }
    };
}
