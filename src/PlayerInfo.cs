/// <summary>
/// One leaderboard row. Empty rows pad the list and invite friends.
/// </summary>
public class PlayerInfo
{
    public int RatingPosition;
    public string FullName;
    public int Scores;
    public string AvatarUri;
    public bool IsMe;
    public bool IsEmpty;
}
