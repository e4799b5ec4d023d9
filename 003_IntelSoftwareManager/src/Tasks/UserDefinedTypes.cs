/*
 * Enums for the schedule and trigger mode of update checks.
 */
namespace Intel.SoftwareManager.Tasks
{
    public enum ECheckingForUpdateAutoMode
    {
        EveryDay = 0,
        EveryWeek,
        EveryMonth,
    }


    public enum ECheckingForUpdateMode
    {
        /// <summary>
        /// Zero makes Automatically the default for unset values.
        /// </summary>
        Automatically = 0,
        Manually,
        Context
    }
}
