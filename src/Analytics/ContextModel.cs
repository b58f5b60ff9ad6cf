public enum UnlockConditionType
{
    /// <summary>
    /// UNLOCKED is 1000 and MIN_LEVEL is 0. A zero-initialized UnlockCondition therefore has type
    /// MIN_LEVEL, not UNLOCKED.
    /// </summary>
    UNLOCKED = 1000,
    MIN_LEVEL = 0,
    MIN_TARGETS = 1
}

namespace Analytics
{
    /// <summary>
    /// The implicit values run from 0 to 3, ordered from no logging to all logging.
    /// </summary>
    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All
    }

    public enum EventRecordStatus
    {
        /// <summary>
        /// Failed is 0, so an unset status reads as Failed.
        /// </summary>
        Failed = 0,

        /// <summary>
        /// Event has been recorded. This event will be send over next network sync.
        /// </summary>
        Recorded = 1,

        /// <summary>
        /// Event not recorded as it exceeded the allowed rate of custom events with unique name for a day.
        /// </summary>
        UniqueCountExceeded = 2,

        /// <summary>
        /// Event not recorded as number parameters sent exceeded allowed maximum number of parameters.
        /// </summary>
        ParamsCountExceeded = 3,

        /// <summary>
        /// Event not recorded as it exceeded the allowed rate of events per user.
        /// </summary>
        LogCountExceeded = 4,

        /// <summary>
        /// Event cannot be recorded as preconditions were not met. The event will be sent when preconditions are met.
        /// </summary>
        LoggingDelayed = 5,
    }

    public enum UserGender
    {
        None = 0,
        /// <summary>
        /// Male user.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Female user.
        /// </summary>
        Female = 2
    }
}
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        /// <summary>
        /// Undefined comes first in each of these enums, so a default value is Undefined.
        /// </summary>
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }

    public enum GAGender
    {
        /// <summary>
        /// Undefined is 0, so an unset gender reads as Undefined.
        /// </summary>
        Undefined,

        //! male gender (also called m)
        male,

        //! female gender (also called f)
        female
    }

    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }
}
