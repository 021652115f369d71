/*
 * Keeps company credentials in shared static state and puts "Basic " in front of the stored Base64
 * value to form an authorization header.
 */
namespace ZensaBex.Helpers
{
    public static class CompanyAuthHelper
    {
        public static string CompanyName { get; set; }

        public static string CompanyBase64 { get; set; }

        public static string CompanyAuth
        {
            get => "Basic " + CompanyBase64;
        }
    }
}
