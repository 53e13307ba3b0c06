/*
 * Each member's value is the command number itself, so renumbering changes which server command a
 * request names.
 */
namespace Welrovo.Util
{
    /// <summary>
    /// Socket cmds under ModuleID.EXPLORE.
    /// </summary>
    public enum ExploreMethod
    {
        INIT = 1,
        EXPLORE = 2,
        REFRESH = 3,
        MEETING = 4,
        TOTAL = 5,
        REPORT = 6,
        FINISH = 7,
        SEARCHING_LIST = 8,
        SEARCHING_REFRESH = 9,
        SEARCHING_REWARD = 10,
    }
}
