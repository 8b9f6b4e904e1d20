/*
 * Copies InfoItem into three labels; InfoItem must be set before RefreshLabel is called.
 */
using UnityEngine;

/// <summary>
/// Shows a leaderboard row; pressing an empty row invites friends.
/// </summary>
public class PlayerItem : MonoBehaviour
{
    public PlayerInfo InfoItem;

    [SerializeField]
    private UILabel _position;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _score;

    public void RefreshLabel()
    {
        _position.text = InfoItem.RatingPosition.ToString();
        _name.text = InfoItem.FullName;
        // Empty rows show a blank score rather than a zero; position and name are shown as given.
        _score.text = InfoItem.IsEmpty ? string.Empty : InfoItem.Scores.ToString();
    }

    public void InvitePressed()
    {
        if (InfoItem.IsEmpty)
            FBManager.InviteFriends();
    }
}
