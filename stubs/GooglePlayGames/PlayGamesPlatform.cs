// Stand-in for the Google Play Games plug-in: the service is not available here, so the local user is never authenticated.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return s_instance; }
        }

        PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();

        public PlayGamesLocalUser localUser
        {
            get { return m_localUser; }
        }
    }

    public class PlayGamesLocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }
    }
}
