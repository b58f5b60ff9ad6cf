/// <summary>
/// Plain result record: currency won, score and whether it was doubled.
/// </summary>
public class GameResult
{
    public int currencyWon;
    public long score;
    public bool doubled;
}
