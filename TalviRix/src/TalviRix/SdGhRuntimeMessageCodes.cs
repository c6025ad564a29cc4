/*
 * Runtime message codes in blocks of one hundred: GH errors 1xx, GH warnings 2xx, IDE errors 3xx,
 * IDE warnings 4xx.
 */
namespace TalviRix {

public enum SdGhRuntimeMessageCodes {
    /// <summary>
    /// Explicit values keep existing codes fixed when members are added.
    /// </summary>
    GH_ERR_1 = 101,
    GH_ERR_2 = 102,
    GH_ERR_3 = 103,
    GH_ERR_4 = 104,
    GH_ERR_5 = 105,
    GH_ERR_6 = 106,
    GH_WARN_1 = 201,
    GH_WARN_2 = 202,
    GH_WARN_3 = 203,
    GH_WARN_4 = 204,
    GH_WARN_5 = 205,
    GH_WARN_6 = 206,
    GH_WARN_7 = 207,
    IDE_ERR_1 = 301,
    IDE_ERR_2 = 302,
    IDE_ERR_3 = 303,
    IDE_ERR_4 = 304,
    IDE_ERR_5 = 305,
    IDE_ERR_6 = 306,
    IDE_ERR_7 = 307,
    IDE_ERR_8 = 308,
    IDE_WARN_1 = 401,
    IDE_WARN_2 = 402,
    IDE_WARN_3 = 403,
    IDE_WARN_4 = 404
}

}
