/// <summary>
/// Plain data holder for a named integer range, Min to Max, with two key strings.
/// </summary>
public class MachineIDSpace
{
    public string Name;
    public int Min;
    public int Max;
    public string GAKey_game;
    public string GAKey_secret;
}
