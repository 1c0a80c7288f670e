/// <summary>
/// Names the two players, with Player1 as 0 and Player2 as 1.
/// </summary>
public enum Player
{
    Player1 = 0,
    Player2 = 1,
}
