using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's state shared by every scene: what is happening now (cutscene, dialogue, menu, boss
/// fight), the checkpoint, the flags of each level's objects, the story flags and the achievements.
/// </summary>
public static class GameManager
{
    public static bool InCutscene;
    public static bool InDialogue;
    public static bool InMenu;
    public static bool InBossFight;
    public static bool SurvivalMode;
    public static bool SwitchingRooms;

    public static Vector3 CheckpointLocation;
    public static bool CheckpointActive;

    // Where Save writes; a bare file name lands in the working directory.
    public static string SavePath = "save.txt";

    // One entry per scene visited, found by the scene's name.
    public static List<LevelSaveData> LevelData = new List<LevelSaveData>();
    public static HashSet<GlobalFlag> GlobalFlags = new HashSet<GlobalFlag>();
    public static List<string> Achievements = new List<string>();

    /// <summary>
    /// The game stands still while a menu is open, in a cutscene and in dialogue.
    /// </summary>
    public static bool Paused()
    {
        return InMenu || InCutscene || InDialogue;
    }

    /// <summary>
    /// The index of the loaded scene's entry in LevelData, made on first use.
    /// </summary>
    public static int GetCurrentLevel()
    {
        string scene = SceneManager.GetActiveScene().name;
        for (int i = 0; i < LevelData.Count; i++)
        {
            if (LevelData[i].Scene == scene)
            {
                return i;
            }
        }
        LevelData.Add(new LevelSaveData(scene));
        return LevelData.Count - 1;
    }

    public static void SetFlag(int id, int index, bool f)
    {
        LevelData[GetCurrentLevel()].Flags[(id, index)] = f;
    }

    /// <summary>
    /// UNSET when the flag was never written in this level.
    /// </summary>
    public static FLAGSTATE GetFlag(int id, int index)
    {
        bool f;
        if (!LevelData[GetCurrentLevel()].Flags.TryGetValue((id, index), out f))
        {
            return FLAGSTATE.UNSET;
        }
        return f ? FLAGSTATE.TRUE : FLAGSTATE.FALSE;
    }

    public static bool GetGlobalFlag(GlobalFlag flag)
    {
        return GlobalFlags.Contains(flag);
    }

    public static void SetGlobalFlag(GlobalFlag flag, bool f)
    {
        if (f)
        {
            GlobalFlags.Add(flag);
        }
        else
        {
            GlobalFlags.Remove(flag);
        }
    }

    /// <summary>
    /// Each achievement is kept once; there is no platform service to report it to.
    /// </summary>
    public static void GiveAchievement(string tag)
    {
        if (!Achievements.Contains(tag))
        {
            Achievements.Add(tag);
        }
    }

    public static void GoToLevel(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Writes the state as lines of text to SavePath: checkpoint, story flags, achievements, then
    /// each level with its destroyed objects and object flags.
    /// </summary>
    public static void Save()
    {
        CultureInfo c = CultureInfo.InvariantCulture;
        List<string> lines = new List<string>();
        lines.Add(string.Format(c, "checkpoint {0} {1} {2} {3}", CheckpointActive, CheckpointLocation.x, CheckpointLocation.y, CheckpointLocation.z));
        lines.Add("scene " + SceneManager.GetActiveScene().name);
        foreach (GlobalFlag flag in GlobalFlags)
        {
            lines.Add("global " + (int)flag);
        }
        foreach (string tag in Achievements)
        {
            lines.Add("achievement " + tag);
        }
        foreach (LevelSaveData level in LevelData)
        {
            lines.Add("level " + level.Scene);
            foreach (int id in level.Destroyed)
            {
                lines.Add("destroyed " + id);
            }
            foreach (KeyValuePair<(int id, int index), bool> flag in level.Flags)
            {
                lines.Add("flag " + flag.Key.id + " " + flag.Key.index + " " + flag.Value);
            }
        }
        File.WriteAllLines(SavePath, lines);
    }
}
