/// <summary>
/// HallucinationLevel is the player's summed hallucination effects, which HallWalls compare with
/// their own level.
/// </summary>
public static class HallucinationManager
{
    public static int HallucinationLevel;
    public static bool InMysteriousPlace;
}
