/*
 * Keeps the app's base URLs for home, user photos, charging, withdrawal, auto login and coupons in
 * static fields that stay assignable at run time.
 */
namespace Holdem
{
    class WebSite
    {
        public static string HomePage = "http://games.example/";
        public static string PhotoSite = "http://games.example/UserPhoto/";
        public static string ChargeUrl = "http://games.example/";
        public static string WithdrawalUrl = "http://games.example/";
        public static string AutoLoginUrl = "http://games.example/";
        public static string CouponUrl = "http://games.example/";
    }
}
