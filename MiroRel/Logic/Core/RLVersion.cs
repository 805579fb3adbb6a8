/*
 * Holds a version made of year, major, minor and build numbers. Compare orders two versions field
 * by field in that order and returns -1, 0 or 1.
 */
namespace MiroRel.Logic.Core
{
    public class RLVersion
    {
        private int TrunkYear { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }

        public int Year
        {
            get
            {
                return TrunkYear;
            }

            set
            {
                // Values of 100 or more keep only their last two digits, so 2023 is stored as 23,
                // and years 2023 and 23 compare equal. Smaller values, negative ones included, are
                // stored as given.
                if(value >= 100)
                {
                    TrunkYear = (value % 100);
                }
                else
                {
                    TrunkYear = value;
                }                
            }
        }

        /// <summary>
        /// The argument must not be null, because its fields are read directly.
        /// </summary>
        public int Compare(RLVersion version)
        {
            if (Year < version.Year)
            {
                return -1;
            }

            if (Year > version.Year)
            {
                return 1;
            }

            if (Major < version.Major)
            {
                return -1;
            }

            if (Major > version.Major)
            {
                return 1;
            }

            if (Minor < version.Minor)
            {
                return -1;
            }

            if (Minor > version.Minor)
            {
                return 1;
            }

            if (Build < version.Build)
            {
                return -1;
            }

            if (Build > version.Build)
            {
                return 1;
            }

            return 0;
        }
    }
}
