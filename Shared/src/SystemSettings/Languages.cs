/*
 * Languages with indexes 0 to 7.
 */
namespace Shared.SystemSettings
{
    public enum Languages {

        English = 0,

        German = 1,

        French = 2,

        Spanish = 3,

        Italian = 4,

        Chinese = 5,

        Korean = 6,

        Czech = 7,

        /// <summary>
        /// Max equals Czech, 7: the highest index, not a count.
        /// </summary>
        Max = 7,

    };
}
