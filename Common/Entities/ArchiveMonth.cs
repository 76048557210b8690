/*
 * Names one calendar month of one year, as the archive list uses it. It carries a comparer so that
 * repeated months can be dropped by value, since the class itself compares by reference.
 */
using System.Collections.Generic;
using System.Globalization;

namespace LiteBlog.Common.Entities
{
    public class ArchiveMonth
    {
        /// <summary>
        /// Two months are equal when month and year both match. The hash Year * 12 + Month differs
        /// for different months in 1–12; for example, month 3 of year 10 hashes to 123.
        /// </summary>
        public static readonly IEqualityComparer<ArchiveMonth> Comparer = new MonthComparer();

        public ArchiveMonth(int month, int year)
        {
            Month = month;
            Year = year;
        }

        public int Month { get; private set; }
        public int Year { get; private set; }

        /// <summary>For example "December 2026".</summary>
        public string Name
        {
            // The month name comes from the invariant culture, so it is English whatever the
            // server's culture.
            get { return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(Month) + " " + Year; }
        }

        private class MonthComparer : IEqualityComparer<ArchiveMonth>
        {
            public bool Equals(ArchiveMonth x, ArchiveMonth y)
            {
                return x.Month == y.Month && x.Year == y.Year;
            }

            public int GetHashCode(ArchiveMonth obj)
            {
                return obj.Year * 12 + obj.Month;
            }
        }
    }
}
