/*
 * Joins first and last name with a space and trims the result, giving null when only whitespace
 * remains.
 */
namespace Spruce.BusinessLayer.Utils
{
    public static class UserProfileUtils
    {
        public static string ToFullName(string firstName, string lastName)
        {
            var fullName = (firstName + " " + lastName).Trim();
            return string.IsNullOrWhiteSpace(fullName) ? null : fullName;
        }
    }
}
