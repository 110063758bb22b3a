using System.Collections.Generic;

/// <summary>
/// What one level remembers: the ids of its destroyed objects and the flags of its objects,
/// keyed by object id and flag index.
/// </summary>
public class LevelSaveData
{
    public string Scene;
    public List<int> Destroyed = new List<int>();
    public Dictionary<(int id, int index), bool> Flags = new Dictionary<(int id, int index), bool>();

    public LevelSaveData(string scene)
    {
        Scene = scene;
    }

    public bool CheckDestroyed(int id)
    {
        return Destroyed.Contains(id);
    }
}
