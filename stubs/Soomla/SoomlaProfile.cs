// Stand-in for the Soomla Profile plug-in (social sign-in and sharing): no provider is reachable here, so sign-in does not happen, nobody is signed in, and nothing is uploaded.
namespace Soomla.Profile
{
    public enum Provider
    {
        FACEBOOK,
        GOOGLE,
    }

    public static class SoomlaProfile
    {
        public static void Initialize()
        {
        }

        public static void Login(Provider provider)
        {
        }

        public static void Logout(Provider provider)
        {
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return false;
        }

        public static void UploadImage(Provider provider, string message, string filePath)
        {
        }
    }
}
