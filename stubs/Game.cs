// Stand-in for the game (a host program that cannot be had here): only the types and members that
// the plug-in uses, under the game's names. What would show or play something prints one line of
// it instead; the methods that Harmony patches are never inlined, so no caller skips a patch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class Informations
{
    public static Informations Instance;
    public Character[] characterTable;
    private readonly Dictionary<int, Custom> customs = new Dictionary<int, Custom>();

    /// <summary>Creates the 2000-slot table on first use; id n is at index n - 1.</summary>
    public Character GetCharacter(int id)
    {
        if (characterTable == null) characterTable = new Character[2000];
        return characterTable[id - 1];
    }

    public Custom GetCustom(int id) => customs.TryGetValue(id, out Custom custom) ? custom : null;
    public void SetCustom(int id, Custom custom) { customs[id] = custom; }
}

public class Character
{
    public int id, type, name, level, exp, melee, shoot, reaction, leadship, maneuver, joinLv;

    /// <summary>Turns each 100 exp into a level.</summary>
    public void CheckLevelUp()
    {
        level += exp / 100;
        exp %= 100;
    }
}

public class Custom
{
    public int id;
}

public class LanguageData
{
    public string JP, EN, CN, TC, ES;
}

public class LanguageCollect
{
    public static LanguageCollect Instance;
    public Dictionary<int, LanguageData> menuName;

    public void SetMenuName(int id, LanguageData data) { menuName[id] = data; }

    /// <summary>The entry's EN text, or the id's number where the table has none.</summary>
    public string GetMenuName(int id) => menuName.TryGetValue(id, out LanguageData data) ? data.EN : id.ToString();

    /// <summary>The entry's text with the name put in at {0}.</summary>
    public string GetMenuName(int id, string name) => string.Format(GetMenuName(id), name);
}

public class PlayData
{
    public static PlayData Instance;
    public List<int> characters = new List<int>();
    private readonly System.Random random = new System.Random();

    /// <summary>A roll from 0 to 99.</summary>
    public int GetRandom() => random.Next(100);
}

public class SoundController
{
    public static SoundController Instance;
    public void PlaySound(string name) { Console.WriteLine("PlaySound " + name); }
}

/// <summary>The game's own save and load, which the plug-in patches.</summary>
public class RecordController
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveGame(int num) { Console.WriteLine("SaveGame " + num); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadGame(int num) { Console.WriteLine("LoadGame " + num); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveBreak() { Console.WriteLine("SaveBreak"); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadBreak() { Console.WriteLine("LoadBreak"); }
}

public class Unit
{
    public int unitType, Level;
}

public class Troop
{
    public Character Character;
    public string Name;
    public int DestroyExp;
    public Unit unit;
}

public class Group
{
    public List<Troop> Troops = new List<Troop>();
}

public struct Point
{
    public int x, y;
}

public class Tile
{
    public Group group;
}

public class BattleController : MonoBehaviour
{
    public static List<int[]> seizeUnits = new List<int[]>();
    public Dictionary<Point, Tile> map = new Dictionary<Point, Tile>();
    public Point selectPoint;
    public Group actGroup;
    public int catchRate;
    public TalkController talkCtrl;
    public GetEXPController getEXPCtrl;
    public LevelUpController levelUpCtrl;
    public GameObject tipBack = new GameObject("tipBack");
    public bool BattleEnd, isWin;
    public Component state;

    public Tile GetTile(Point point) => map[point];
    public int GetCatcheRate(Group act, Group target, int index) => catchRate;
    public void GetExp(Troop troop, int exp) { troop.Character.exp += exp; }
    public void PanelIn(GameObject panel) { panel.SetActive(true); }
    public void PanelOutRight(GameObject panel) { panel.SetActive(false); }

    /// <summary>Makes a T component the battle's current state.</summary>
    public void ChangeState<T>() where T : Component, new() { state = gameObject.AddComponent<T>(); }

    public IEnumerator ITextAnim(Group group, int index, string text, bool good) { Console.WriteLine($"ITextAnim {index}: {text}"); yield break; }
    public IEnumerator ITroopDeadShow(Group group, int index) { Console.WriteLine("ITroopDeadShow " + index); yield break; }
    public IEnumerator ITroopDisapearShow(Group group, int index) { Console.WriteLine("ITroopDisapearShow " + index); yield break; }
    public IEnumerator IChangeMO(Group group, int index, int kind, int value) { Console.WriteLine($"IChangeMO {index}: {kind} {value}"); yield break; }
    public IEnumerator ShowDirect(Group group) { Console.WriteLine("ShowDirect"); yield break; }
    public IEnumerator CheckEventLevel(int level) { Console.WriteLine("CheckEventLevel " + level); yield break; }
    public void ShowTip(int id) { Console.WriteLine("ShowTip " + id); }
    public void RemoveBuff(Troop troop, int buff) { Console.WriteLine("RemoveBuff " + buff); }
    public void ActionOver(Group group) { Console.WriteLine("ActionOver"); }
    public void TempClear() { Console.WriteLine("TempClear"); }
}

public class TalkController : MonoBehaviour
{
    public IEnumerator TalkShort(int id, string text, bool wait) { Console.WriteLine($"TalkShort {id}: {text}"); yield break; }
}

public class GetEXPController : MonoBehaviour
{
    public IEnumerator IGetEXPShow(Group group, List<int> oldExps, List<int> oldLevels, int index) { Console.WriteLine($"IGetEXPShow from exp {oldExps[0]}"); yield break; }
}

public class LevelUpController : MonoBehaviour
{
    public void CheckLevelUp(Troop troop, int levelDiff, int unitLevelDiff) { Console.WriteLine($"LevelUp +{levelDiff} +{unitLevelDiff}"); }
}

public class CharacterDataController : MonoBehaviour
{
    public void Show(int id) { Console.WriteLine("CharacterData " + id); }
}

public class BattlePlayerGroupCatchState : MonoBehaviour
{
    public BattleController owner;
    public int answer;
    public bool selecting, levelUpCheck;

    /// <summary>The game's catch sequence, which the plug-in replaces.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ICatch() { Console.WriteLine("ICatch"); yield break; }

    /// <summary>The level-up check ends when player 0 presses UISubmit.</summary>
    private void Update()
    {
        if (levelUpCheck && ReInput.players.GetPlayer(0).GetButtonDown("UISubmit")) levelUpCheck = false;
    }
}

public class BattlePlayerTurnState : MonoBehaviour { }

public class BattleEndUIController : MonoBehaviour
{
    public BattleController bCtrl;
    public Text noticeText, failNoticeText;
    public Transform notice, failNotice, seizeContent;
    public CharacterDataController characterDataCtrl;

    /// <summary>The game's results display, which the plug-in replaces.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator IShowSeizeEnd() { Console.WriteLine("IShowSeizeEnd"); yield break; }
}
