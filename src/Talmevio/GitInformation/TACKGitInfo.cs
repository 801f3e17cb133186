/*
 * Exposes two fixed build strings as compile-time constants; instances carry no state.
 */
namespace Talmevio.GitInformation
{
    internal class TACKGitInfo
    {
        public const string BuildHashShort = "65F54C8";
        public TACKGitInfo()
        {
        }
        public const string BuildDescription = @"1.1.3.0";
    }
}
