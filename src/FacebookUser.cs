/*
 * Plain data holder for one user's ID, name, score and position.
 */
using UnityEngine;

public class FacebookUser
{
    public string userID;
    public string userName;
    public int score;
    public int position;
}
