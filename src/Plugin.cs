/*
 * Replaces the game's in-battle capture routine and its victory-screen capture display, and keeps
 * extra capture data for each save slot. A capture can succeed against a pilot whose id is 200 or
 * less and who has no entry yet. In that case the pilot is shallow-copied into the first free
 * character table slot from id 1800, and the new id is recorded in capturedBossMapping and
 * recentlyCapturedClones. The results-screen patch then adds each recent clone to the roster and
 * shows it. Save hooks write the mapping, the recent list and a text stats snapshot to an Easy
 * Save 3 file per slot. Load hooks read them back, recreate missing clone entries, then reapply
 * the stats.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace BossCaptureMod
{
    [BepInPlugin("com.bratetro.chaosfront.bosscapture", "Boss Capture Mod", "1.1.6")]
    public class BossCapturePlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Keyed by the original pilot id, with the clone id as value. The capture branch checks
        /// this key before cloning, so each original is cloned at most once per save.
        /// </summary>
        public static Dictionary<int, int> capturedBossMapping = new Dictionary<int, int>();
        /// <summary>
        /// Maps a clone id to comma-separated stats text. It is rebuilt from the live characters on
        /// every save and reapplied after load.
        /// </summary>
        public static Dictionary<int, string> cloneStatsBackup = new Dictionary<int, string>();
        /// <summary>
        /// Holds the clone ids captured since the last results screen, which walks and then empties
        /// it. It is also saved, so a save made before that screen keeps the pending list.
        /// </summary>
        public static List<int> recentlyCapturedClones = new List<int>();

        private void Awake()
        {
            // PatchAll applies every HarmonyPatch class in this assembly, which are the six save,
            // load, capture and results patches below.
            Harmony harmony = new Harmony("com.bratetro.chaosfront.bosscapture");
            harmony.PatchAll();
        }

        /// <summary>
        /// Puts a character entry back at every clone slot that is empty in the character table,
        /// copying it from its original pilot. LoadModData calls it after reading the mapping and
        /// before reapplying stats.
        /// </summary>
        public static void ReconstructClones()
        {
            if (Informations.Instance == null) return;
            
            // GetCharacter(1) is called here only when the table is still null. The table is read
            // again afterwards, and the method gives up if it is still null.
            if (Traverse.Create(Informations.Instance).Field("characterTable").GetValue<Character[]>() == null)
            {
                Informations.Instance.GetCharacter(1);
            }

            Character[] charTable = Traverse.Create(Informations.Instance).Field("characterTable").GetValue<Character[]>();
            if (charTable == null) return;

            foreach (var pair in capturedBossMapping)
            {
                int originalID = pair.Key;
                int cloneID = pair.Value;

                // Only empty slots are rebuilt, so a clone already present keeps its current
                // state. For example, with the mapping 150 → 1800 and index 1799 null, pilot 150
                // is copied into index 1799 with id 1800.
                if (cloneID - 1 >= charTable.Length || charTable[cloneID - 1] == null)
                {
                    Character originalChar = Informations.Instance.GetCharacter(originalID);
                    if (originalChar != null)
                    {
                        // MemberwiseClone is protected on object, so it is reached by reflection.
                        // It gives a shallow copy whose reference-type fields stay shared with the
                        // original.
                        MethodInfo cloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
                        
                        Character newCloneChar = (Character)cloneMethod.Invoke(originalChar, null);
                        newCloneChar.id = cloneID;
                        charTable[cloneID - 1] = newCloneChar;

                        // Characters of type 1 also get a copy of their Custom record under the
                        // clone id, as in the capture branch.
                        if (newCloneChar.type == 1)
                        {
                            Custom origCustom = Informations.Instance.GetCustom(originalID);
                            if (origCustom != null)
                            {
                                Custom newCustom = (Custom)cloneMethod.Invoke(origCustom, null);
                                newCustom.id = cloneID;
                                Informations.Instance.SetCustom(cloneID, newCustom);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes three keys into the given Easy Save 3 file: the mapping, the recent list, and a
        /// stats snapshot built from the live clone characters.
        /// </summary>
        public static void SaveModData(string fileName)
        {
            // Any exception is swallowed, so a failure here never propagates out of the game's
            // save method that this runs after.
            try
            {
                ES3.Save("BossCaptureMapping", capturedBossMapping, fileName);
                ES3.Save("BossCaptureRecently", recentlyCapturedClones, fileName);
                
                // The backup is rebuilt from scratch. Clones whose character can no longer be
                // found are simply left out.
                cloneStatsBackup.Clear();
                foreach (int cloneID in capturedBossMapping.Values)
                {
                    Character c = Informations.Instance.GetCharacter(cloneID);
                    if (c != null)
                    {
                        // For example, level 12, exp 340, melee 55, shoot 60, reaction 48,
                        // leadship 50 and maneuver 42 are stored as "12,340,55,60,48,50,42".
                        cloneStatsBackup[cloneID] = $"{c.level},{c.exp},{c.melee},{c.shoot},{c.reaction},{c.leadship},{c.maneuver}";
                    }
                }
                ES3.Save("BossCaptureStats", cloneStatsBackup, fileName);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The order matters here. The mapping is read first, ReconstructClones then recreates
        /// entries copied from the originals, and only then are the saved stats written over those
        /// copies.
        /// </summary>
        public static void LoadModData(string fileName)
        {
            try
            {
                // All three collections are cleared first, so a slot file without mod keys leaves
                // nothing behind from the previously loaded slot.
                capturedBossMapping.Clear();
                recentlyCapturedClones.Clear();
                cloneStatsBackup.Clear();

                // Keys that are missing leave the matching collection empty rather than failing.
                if (ES3.KeyExists("BossCaptureMapping", fileName))
                    capturedBossMapping = ES3.Load<Dictionary<int, int>>("BossCaptureMapping", fileName);
                
                if (ES3.KeyExists("BossCaptureRecently", fileName))
                    recentlyCapturedClones = ES3.Load<List<int>>("BossCaptureRecently", fileName);

                ReconstructClones();

                if (ES3.KeyExists("BossCaptureStats", fileName))
                {
                    cloneStatsBackup = ES3.Load<Dictionary<int, string>>("BossCaptureStats", fileName);
                    foreach (var item in cloneStatsBackup)
                    {
                        Character c = Informations.Instance.GetCharacter(item.Key);
                        if (c != null)
                        {
                            string[] parts = item.Value.Split(',');
                            // Strings with six fields are still applied, but maneuver is then kept
                            // from the copy. A seventh field, when present, sets maneuver. Strings
                            // with fewer than six fields are ignored, and a non-numeric field
                            // throws into the catch below.
                            if (parts.Length >= 6)
                            {
                                c.level = int.Parse(parts[0]);
                                c.exp = int.Parse(parts[1]);
                                c.melee = int.Parse(parts[2]);
                                c.shoot = int.Parse(parts[3]);
                                c.reaction = int.Parse(parts[4]);
                                c.leadship = int.Parse(parts[5]);
                                if (parts.Length >= 7) c.maneuver = int.Parse(parts[6]);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Registers menu entry 8099 in five languages. It only does so once the language table
        /// exists, and CustomCatch calls it at the start of every catch.
        /// </summary>
        public static void SetupCustomLanguage()
        {
            if (LanguageCollect.Instance != null && LanguageCollect.Instance.menuName != null)
            {
                LanguageCollect.Instance.SetMenuName(8099, new LanguageData { JP = "……機体と私の生体データを渡そう。あとは好きにするがいい。", EN = "...I will surrender my mech and biometric data. Do with them as you please.", CN = "……把机体和我的生物数据交给你吧。之后随你处置。", TC = "……把機體和我的生物數據交給你吧。之後隨你處置。", ES = "...Entregaré mi meca y mis datos biométricos. Haz con ellos lo que quieras." });
            }
        }
    }

    // ==========================================
    // Save/Load Hooks
    // ==========================================
    [HarmonyPatch(typeof(RecordController), "SaveGame")]
    public class RecordController_SaveGame_Patch
    {
        /// <summary>
        /// Runs after the game's own slot save. Slot 3, for example, writes "BossCapture_Slot3.cf".
        /// </summary>
        private static void Postfix(int num) { BossCapturePlugin.SaveModData("BossCapture_Slot" + num + ".cf"); }
    }

    [HarmonyPatch(typeof(RecordController), "LoadGame")]
    public class RecordController_LoadGame_Patch
    {
        /// <summary>
        /// Runs before the game's own slot load, so the mapping, recent list and clone entries are
        /// already in place when that load starts.
        /// </summary>
        private static void Prefix(int num) { BossCapturePlugin.LoadModData("BossCapture_Slot" + num + ".cf"); }
    }

    [HarmonyPatch(typeof(RecordController), "SaveBreak")]
    public class RecordController_SaveBreak_Patch
    {
        /// <summary>
        /// Break saves use one fixed file, separate from the numbered slots.
        /// </summary>
        private static void Postfix() { BossCapturePlugin.SaveModData("BossCapture_Break.cf"); }
    }

    [HarmonyPatch(typeof(RecordController), "LoadBreak")]
    public class RecordController_LoadBreak_Patch
    {
        /// <summary>
        /// Mirrors the slot load for the single break-save file.
        /// </summary>
        private static void Prefix() { BossCapturePlugin.LoadModData("BossCapture_Break.cf"); }
    }

    // ==========================================
    // Capture Logic
    // ==========================================
    [HarmonyPatch(typeof(BattlePlayerGroupCatchState), "ICatch")]
    public class BattlePlayerGroupCatchState_ICatch_Patch
    {
        /// <summary>
        /// Hands back the custom coroutine as the result and returns false, so the original ICatch
        /// body never runs.
        /// </summary>
        private static bool Prefix(object __instance, ref System.Collections.IEnumerator __result)
        {
            __result = CustomCatch(__instance);
            return false; 
        }

        /// <summary>
        /// Looks up a coroutine method by name through Traverse and starts it on the given
        /// MonoBehaviour. The caller waits for it to finish. If the call yields no enumerator,
        /// nothing runs and the wait ends at once.
        /// </summary>
        private static System.Collections.IEnumerator RunCoroutine(MonoBehaviour mono, string methodName, params object[] args)
        {
            System.Collections.IEnumerator coroutine = Traverse.Create(mono).Method(methodName, args).GetValue<System.Collections.IEnumerator>();
            if (coroutine != null) yield return mono.StartCoroutine(coroutine);
        }

        /// <summary>
        /// Works out the target and catch rate from the state and battle controller through
        /// reflection, and rolls for success. It then plays dialogue, animation and EXP screens and
        /// finally returns control to the player turn. Each yielded RunCoroutine finishes before
        /// the next step starts.
        /// </summary>
        private static System.Collections.IEnumerator CustomCatch(object stateInstance)
        {
            BossCapturePlugin.SetupCustomLanguage();

            Traverse stateTraverse = Traverse.Create(stateInstance);
            
            BattleController battleController = stateTraverse.Field("owner").GetValue<BattleController>();
            int troopIndex = stateTraverse.Field("answer").GetValue<int>();
            
            // Clears the state's selecting flag before the sequence plays.
            stateTraverse.Field("selecting").SetValue(false);

            Traverse battleTraverse = Traverse.Create(battleController);
            Point selectPoint = battleTraverse.Field("selectPoint").GetValue<Point>();
            object tile = battleTraverse.Method("GetTile", new object[] { selectPoint }).GetValue();
            Group targetGroup = Traverse.Create(tile).Field("group").GetValue<Group>();
            Group actGroup = battleTraverse.Field("actGroup").GetValue<Group>();
            
            // The answer field read above is used as the index of the chosen troop inside the
            // target group.
            Troop targetTroop = targetGroup.Troops[troopIndex];
            
            int catchRate = battleTraverse.Method("GetCatcheRate", new object[] { actGroup, targetGroup, troopIndex }).GetValue<int>();
            
            Character actCharacter = actGroup.Troops[0].Character;
            string targetName = targetTroop.Name;
            string targetOriginalName = LanguageCollect.Instance.GetMenuName(targetTroop.Character.name);

            MonoBehaviour talkCtrl = battleTraverse.Field("talkCtrl").GetValue<MonoBehaviour>();
            MonoBehaviour getEXPCtrl = battleTraverse.Field("getEXPCtrl").GetValue<MonoBehaviour>();
            MonoBehaviour levelUpCtrl = battleTraverse.Field("levelUpCtrl").GetValue<MonoBehaviour>();

            // The capture succeeds when the random roll is below the rate. For example, a rate of
            // 40 succeeds on rolls 0 through 39.
            if (PlayData.Instance.GetRandom() < catchRate)
            {
                // The actor's exp and levels are recorded before GetExp, so the EXP panel and
                // level-up checks below can compare against them.
                int oldExp = actGroup.Troops[0].Character.exp;
                int oldLevel = actGroup.Troops[0].Character.level;
                int oldUnitLevel = actGroup.Troops[0].unit.Level;

                battleTraverse.Method("GetExp", new object[] { actGroup.Troops[0], targetTroop.DestroyExp }).GetValue();

                // Pilots with id 200 or less take the cloning path, and all other pilots take the
                // game's ordinary recruit path.
                if (targetTroop.Character.id <= 200)
                {
                    // Boss pilot
                    if (BossCapturePlugin.capturedBossMapping.ContainsKey(targetTroop.Character.id))
                    {
                        // This pilot already has a clone. The game plays one of three lines and a
                        // removal animation, then goes on without cloning or adding to seizeUnits.
                        // A roll of 50, for example, picks entry 2437.
                        int roll = PlayData.Instance.GetRandom();
                        string alreadyCapturedLine = roll < 33 ? LanguageCollect.Instance.GetMenuName(2436) : (roll >= 66 ? LanguageCollect.Instance.GetMenuName(2438) : LanguageCollect.Instance.GetMenuName(2437));
                        yield return RunCoroutine(talkCtrl, "TalkShort", targetTroop.Character.id, alreadyCapturedLine, true);

                        yield return RunCoroutine(battleController, "ITextAnim", targetGroup, troopIndex, LanguageCollect.Instance.GetMenuName(2515), false); 
                        yield return RunCoroutine(battleController, "ITroopDeadShow", targetGroup, troopIndex);
                        yield return RunCoroutine(talkCtrl, "TalkShort", actCharacter.id, LanguageCollect.Instance.GetMenuName(2439, targetName), true);
                    }
                    else
                    {
                        Character[] charTable = Traverse.Create(Informations.Instance).Field("characterTable").GetValue<Character[]>();
                        int newCharID = 1800;
                        // Scans upward from id 1800 for the first null table slot. For example, if
                        // 1800 and 1801 are taken and 1802 is null, the clone gets id 1802.
                        for (; newCharID <= charTable.Length; newCharID++) { if (charTable[newCharID - 1] == null) break; }

                        MethodInfo cloneCharMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
                        Character newCloneChar = (Character)cloneCharMethod.Invoke(targetTroop.Character, null);
                        newCloneChar.id = newCharID;
                        // joinLv is set to the pilot's level at capture time, not to the value
                        // copied from the original.
                        newCloneChar.joinLv = targetTroop.Character.level;
                        charTable[newCharID - 1] = newCloneChar; // Direct array access

                        // Recording the pair here stops this pilot from being cloned again. The
                        // recent list makes the results screen show the clone and add it to the
                        // roster.
                        BossCapturePlugin.capturedBossMapping[targetTroop.Character.id] = newCharID;
                        BossCapturePlugin.recentlyCapturedClones.Add(newCharID);

                        if (newCloneChar.type == 1)
                        {
                            Custom origCustom = Informations.Instance.GetCustom(targetTroop.Character.id);
                            if (origCustom != null)
                            {
                                Custom newCustom = (Custom)cloneCharMethod.Invoke(origCustom, null);
                                newCustom.id = newCharID;
                                Informations.Instance.SetCustom(newCharID, newCustom);
                            }
                        }

                        yield return RunCoroutine(talkCtrl, "TalkShort", targetTroop.Character.id, LanguageCollect.Instance.GetMenuName(8099), true);

                        SoundController.Instance.PlaySound("Effect/UI/join");
                        yield return RunCoroutine(battleController, "ITextAnim", targetGroup, troopIndex, LanguageCollect.Instance.GetMenuName(2513), true);
                        // The captured unit's type and level are added to seizeUnits, as in the
                        // ordinary recruit branch below.
                        BattleController.seizeUnits.Add(new int[] { targetTroop.unit.unitType, targetTroop.unit.Level });
                        yield return RunCoroutine(battleController, "ITroopDisapearShow", targetGroup, troopIndex);
                        yield return RunCoroutine(talkCtrl, "TalkShort", actCharacter.id, LanguageCollect.Instance.GetMenuName(2435, targetName), true);
                    }
                }
                else
                {
                    // This is the ordinary recruit path for pilots above id 200. No clone is made,
                    // and the rolls split into three lines the same way as above.
                    int roll = PlayData.Instance.GetRandom();
                    string randomLine = roll < 33 ? LanguageCollect.Instance.GetMenuName(2432) : (roll >= 66 ? LanguageCollect.Instance.GetMenuName(2434) : LanguageCollect.Instance.GetMenuName(2433));
                    yield return RunCoroutine(talkCtrl, "TalkShort", targetTroop.Character.id, randomLine, true);

                    SoundController.Instance.PlaySound("Effect/UI/join");
                    yield return RunCoroutine(battleController, "ITextAnim", targetGroup, troopIndex, LanguageCollect.Instance.GetMenuName(2513), true);
                    BattleController.seizeUnits.Add(new int[] { targetTroop.unit.unitType, targetTroop.unit.Level });
                    yield return RunCoroutine(battleController, "ITroopDisapearShow", targetGroup, troopIndex);
                    yield return RunCoroutine(talkCtrl, "TalkShort", actCharacter.id, LanguageCollect.Instance.GetMenuName(2435, targetName), true);
                }

                // Standard EXP UI
                if (actGroup.Troops[0].Character.exp > oldExp)
                {
                    // The EXP panel is shown only when GetExp actually raised the actor's exp.
                    GameObject getEXPGo = Traverse.Create(getEXPCtrl).Property("gameObject").GetValue<GameObject>();
                    battleTraverse.Method("PanelIn", new object[] { getEXPGo }).GetValue();
                    yield return new WaitForSeconds(0.1f);
                    yield return RunCoroutine(getEXPCtrl, "IGetEXPShow", actGroup, new List<int> { oldExp }, new List<int> { oldLevel }, 0);
                }

                // The panel-out call runs whether or not the EXP panel was shown.
                yield return new WaitForSeconds(0.8f);
                GameObject getEXPGoOut = Traverse.Create(getEXPCtrl).Property("gameObject").GetValue<GameObject>();
                battleTraverse.Method("PanelOutRight", new object[] { getEXPGoOut }).GetValue();

                // CheckLevelUp runs first, so the level difference reflects any levels gained from
                // this capture's exp.
                actGroup.Troops[0].Character.CheckLevelUp();
                // For example, a level of 14 against an old level of 12 gives a difference of 2.
                int levelDiff = actGroup.Troops[0].Character.level - oldLevel;
                int unitLevelDiff = actGroup.Troops[0].unit.Level - oldUnitLevel;
                
                if (levelDiff > 0 || unitLevelDiff > 0)
                {
                    GameObject levelUpGo = Traverse.Create(levelUpCtrl).Property("gameObject").GetValue<GameObject>();
                    battleTraverse.Method("PanelIn", new object[] { levelUpGo }).GetValue();
                    Traverse.Create(levelUpCtrl).Method("CheckLevelUp", new object[] { actGroup.Troops[0], levelDiff, unitLevelDiff }).GetValue();
                    yield return new WaitForSeconds(0.2f);
                    
                    battleController.ShowTip(78);
                    // Sets levelUpCheck on the state and waits until it reads false again before
                    // closing the level-up panel.
                    stateTraverse.Field("levelUpCheck").SetValue(true);
                    yield return new WaitUntil(() => !stateTraverse.Field("levelUpCheck").GetValue<bool>());
                    
                    battleTraverse.Method("PanelOutRight", new object[] { levelUpGo }).GetValue();
                    battleController.tipBack.SetActive(false);
                    yield return RunCoroutine(battleController, "ShowDirect", actGroup);
                    yield return new WaitForSeconds(0.2f);
                }
            }
            else
            {
                // On failure, the game plays one of three lines by roll, runs RemoveBuff and
                // IChangeMO on the target troop, and has the actor speak a line naming the target.
                int roll = PlayData.Instance.GetRandom();
                string failLine = roll < 33 ? LanguageCollect.Instance.GetMenuName(2428) : (roll >= 66 ? LanguageCollect.Instance.GetMenuName(2430) : LanguageCollect.Instance.GetMenuName(2429));
                yield return RunCoroutine(talkCtrl, "TalkShort", targetTroop.Character.id, failLine, true);

                SoundController.Instance.PlaySound("Effect/UI/fail");
                yield return RunCoroutine(battleController, "ITextAnim", targetGroup, troopIndex, LanguageCollect.Instance.GetMenuName(2514), false); 
                battleTraverse.Method("RemoveBuff", new object[] { targetTroop, 4 }).GetValue();
                yield return RunCoroutine(battleController, "IChangeMO", targetGroup, troopIndex, 1, 10);
                
                // The message uses the target's menu name taken before the attempt, unlike the
                // success lines, which use the troop name.
                yield return RunCoroutine(talkCtrl, "TalkShort", actCharacter.id, LanguageCollect.Instance.GetMenuName(2431, targetOriginalName), true);
            }

            // CheckEventLevel runs after every outcome: success, an already-cloned pilot, or
            // failure.
            yield return RunCoroutine(battleController, "CheckEventLevel", 0);
            
            // Only while the battle continues does the game end the actor's action, clear temp
            // data and switch back to the player turn.
            if (!battleController.BattleEnd)
            {
                // ActionOver is skipped when the acting group has no troops left.
                if (actGroup.Troops.Count > 0) battleTraverse.Method("ActionOver", new object[] { actGroup }).GetValue();
                battleTraverse.Method("TempClear").GetValue();
                // ChangeState is generic, so it is found by reflection and closed over the
                // BattlePlayerTurnState type found by name.
                MethodInfo changeStateMethod = battleController.GetType().GetMethod("ChangeState", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (changeStateMethod != null)
                {
                     Type turnStateType = AccessTools.TypeByName("BattlePlayerTurnState");
                     changeStateMethod.MakeGenericMethod(turnStateType).Invoke(battleController, null);
                }
            }
        }
    }
    
    // ==========================================
    // Mission Results Patch
    // ==========================================
    [HarmonyPatch(typeof(BattleEndUIController), "IShowSeizeEnd")]
    public class BattleEndUIController_IShowSeizeEnd_Patch
    {
        /// <summary>
        /// Replaces IShowSeizeEnd with the coroutine below, so the original results display never
        /// runs.
        /// </summary>
        private static bool Prefix(BattleEndUIController __instance, ref System.Collections.IEnumerator __result)
        {
            __result = CustomShowSeizeEnd(__instance);
            return false; 
        }

        /// <summary>
        /// Hides the game's win or fail notice first. After a win, it then shows each recently
        /// captured clone one at a time, waiting for input between them. Last, it empties the
        /// recent list.
        /// </summary>
        private static System.Collections.IEnumerator CustomShowSeizeEnd(BattleEndUIController __instance)
        {
            if (__instance.bCtrl.isWin)
            {
                __instance.noticeText.text = "";
                __instance.notice.localScale = new Vector3(0f, 1f, 1f);
                yield return new WaitForSeconds(0.2f);
                __instance.notice.gameObject.SetActive(false);
                // Destroys every child of seizeContent, counting down from the last index.
                for (int i = __instance.seizeContent.childCount - 1; i >= 0; i--)
                {
                    UnityEngine.Object.Destroy(__instance.seizeContent.GetChild(i).gameObject);
                }
                __instance.seizeContent.gameObject.SetActive(false);
            }
            else
            {
                __instance.failNoticeText.text = "";
                __instance.failNotice.localScale = new Vector3(0f, 1f, 1f);
                yield return new WaitForSeconds(0.2f);
                __instance.failNotice.gameObject.SetActive(false);
            }

            // Clones are shown and added to the roster only after a win.
            if (__instance.bCtrl.isWin && BossCapturePlugin.recentlyCapturedClones.Count > 0)
            {
                foreach (int cloneID in BossCapturePlugin.recentlyCapturedClones)
                {
                    Character cloneChar = Informations.Instance.GetCharacter(cloneID);
                    if (cloneChar != null)
                    {
                        // The Contains check keeps the clone id from being added to the roster
                        // list twice.
                        if (!PlayData.Instance.characters.Contains(cloneID)) 
                        {
                            PlayData.Instance.characters.Add(cloneID);
                        }

                        __instance.characterDataCtrl.Show(cloneID);
                        
                        string cloneName = LanguageCollect.Instance.GetMenuName(cloneChar.name);
                        // The title entry is offset by the clone's type. Type 1, for example,
                        // reads menu entry 213.
                        string titleName = LanguageCollect.Instance.GetMenuName(212 + cloneChar.type);

                        __instance.noticeText.text = "";
                        __instance.notice.localScale = new Vector3(1f, 1f, 1f);
                        __instance.notice.gameObject.SetActive(true);
                        __instance.characterDataCtrl.transform.localScale = Vector3.one;
                        __instance.characterDataCtrl.gameObject.SetActive(true);

                        yield return new WaitForSeconds(0.3f);
                        
                        __instance.noticeText.text = titleName + " <color=#ffa500ff>" + cloneName + "</color> " + LanguageCollect.Instance.GetMenuName(2504);
                        
                        yield return new WaitForSeconds(0.5f);
                        // Waits until player 0 presses MouseLeft or UISubmit before hiding this
                        // clone's panel and going on to the next one.
                        yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseLeft") || Rewired.ReInput.players.GetPlayer(0).GetButtonDown("UISubmit"));
                        
                        __instance.noticeText.text = "";
                        __instance.notice.localScale = new Vector3(0f, 1f, 1f);
                        yield return new WaitForSeconds(0.2f);
                        __instance.notice.gameObject.SetActive(false);
                        __instance.characterDataCtrl.gameObject.SetActive(false);
                    }
                }
            }
            // The list is emptied after both wins and losses, so clones captured in a lost battle
            // are never shown or added here.
            BossCapturePlugin.recentlyCapturedClones.Clear();
        }
    }
}
