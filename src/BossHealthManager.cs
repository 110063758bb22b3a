/// <summary>
/// What the boss bar shows: the boss's HP as a fraction of its base HP, and its name.
/// </summary>
public static class BossHealthManager
{
    public static float BossHealth;
    public static string BossName;

    public static void SetBoss(float fraction, string name)
    {
        BossHealth = fraction;
        BossName = name;
    }
}
