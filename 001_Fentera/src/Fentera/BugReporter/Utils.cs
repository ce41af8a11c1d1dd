namespace Fentera.BugReporter
{
    /// <summary>
    /// Formatting helpers for report values.
    /// </summary>
    public static class Utils
    {
        private static readonly string[] s_byteUnits = { "B", "KB", "MB", "GB", "TB", "PB" };

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, with up to two decimals:
        /// 1536 gives "1.5 KB", 8589934592 gives "8 GB".
        /// </summary>
        public static string GetBytesReadable(long a_bytes)
        {
            bool negative = a_bytes < 0;
            double value = negative ? -(double)a_bytes : a_bytes;
            int unit = 0;

            while (value >= 1024.0 && unit < s_byteUnits.Length - 1)
            {
                value /= 1024.0;
                unit++;
            }

            return (negative ? "-" : string.Empty) + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " " + s_byteUnits[unit];
        }
    }
}
