/*
 * Warning kinds, each value with two names: the second group aliases the WARN_TYPE_ constants, so
 * Disabled equals WARN_TYPE_INH, which is 0.
 */
namespace IXInterface.SupportStructs
{
    public enum WarningType
    {
        WARN_TYPE_INH = 0,
        WARN_TYPE_UNDER = 1,
        WARN_TYPE_OVER = 2,
        WARN_TYPE_INSIDE = 3,
        WARN_TYPE_OUTSIDE = 4,
        /// <summary>
        /// Because two names share each value, Enum.ToString may return either name for it.
        /// </summary>
        Disabled = WARN_TYPE_INH,
        Under = WARN_TYPE_UNDER,
        Over = WARN_TYPE_OVER,
        Inside = WARN_TYPE_INSIDE,
        Outside = WARN_TYPE_OUTSIDE,
    }
}
