/*
 * Enumerates four app categories: authored, bookmarked, shared-with-me and team.
 */
namespace TormeTo.ViewModels
{
    public enum AppCategoryTab
    {
        Authored,
        Bookmarked,
        SharedWithMe,
        Team
    }
}
