// Stand-in for the Soomla Profile plug-in (social sign-in): no provider is available here, so nobody is signed in.
namespace Soomla.Profile
{
    public enum Provider
    {
        FACEBOOK,
        GOOGLE,
    }

    public static class SoomlaProfile
    {
        public static bool IsLoggedIn(Provider provider)
        {
            return false;
        }
    }
}
