// Stand-in for the Facebook sign-in and sharing service: it posts nothing and logs what it would post.
using UnityEngine;

public static class FacebookInterface
{
    public static void PostOnWall(string name, string description, string caption, string pictureUrl)
    {
        Debug.Log("Facebook: would post \"" + name + "\" / " + description + " / " + caption + " / " + pictureUrl);
    }
}
