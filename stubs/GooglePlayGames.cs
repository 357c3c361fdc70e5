// Stand-in for Google Play Games (a sign-in service, not rebuilt): activation and sign-out of the local
// player that UnityEngine.Social stands in for.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        public static void Activate() { Debug.Log("sign-in: play games activated"); }

        public void SignOut()
        {
            Social.localUser.authenticated = false;
            Debug.Log("sign-in: signed out");
        }
    }
}
