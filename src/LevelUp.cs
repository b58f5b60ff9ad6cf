/// <summary>
/// Plain record of a level change, its rewards and the doubled flag.
/// </summary>
public class LevelUp
{
    public long prevLevel;
    public long newLevel;
    public SavedDataTU rewards;
    public bool doubled;
}
