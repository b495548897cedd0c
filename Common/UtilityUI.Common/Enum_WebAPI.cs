/*
 * Web API 应答的状态值。
 */
namespace UtilityUI.Common
{
    public class Enum_WebAPI
    {
        /// <summary>
        /// Callers compare member names through ToString(), so renaming a member changes which
        /// status text counts as a match.
        /// </summary>
        public enum status
        {
            success,
            fail
        }
    }
}
