/// <summary>
/// Records what happens to the current level's objects.
/// </summary>
public static class LevelManager
{
    public static void SetDestroyed(int id)
    {
        LevelSaveData level = GameManager.LevelData[GameManager.GetCurrentLevel()];
        if (!level.CheckDestroyed(id))
        {
            level.Destroyed.Add(id);
        }
    }
}
