/// <summary>
/// Static settings that persist across scene loads; targetLevel 3 selects endless mode in the
/// puzzle manager.
/// </summary>
public static class GameMode
{
    public static bool isCampaign = true; // true = Kampaň, false = Nekonečno
    public static int targetLevel = 1;    // číslo levelu (1, 2...)
}
