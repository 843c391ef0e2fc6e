namespace Shared.DataStructures
{
    public class FirmwareVersionInfo
    {
        public FirmwareVersionInfo(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public int Major { get; }
        public int Minor { get; }
        public int Build { get; }

        public string Text => string.Format("{0}.{1}.{2}", Major, Minor, Build);

        /// <summary>
        /// The updaters ask the bundled version whether the CP's version is up to date: true when
        /// other is this version or a newer one. A missing version is never up to date.
        /// </summary>
        public bool IsNewer(FirmwareVersionInfo other)
        {
            if (other == null) return false;
            if (other.Major != Major) return other.Major > Major;
            if (other.Minor != Minor) return other.Minor > Minor;
            return other.Build >= Build;
        }
    }
}
