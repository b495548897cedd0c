/*
 * Declares status values for a version check and for update progress.
 */
namespace UtilityUI.Class
{
    public enum VersionStatus
    {
        Renewable = 0,
        Newest = 1,
        Null = 2
    }

    public enum UpdateStatus
    {
        WaitUpdate = 0,
        Updating = 1,
        Updated = 2
    }
}
