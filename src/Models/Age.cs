using System;

namespace RFID_TMS.Models
{
    /// <summary>The whole years, months and days from one date to a later one.</summary>
    public class Age
    {
        public int Years { get; private set; }
        public int Months { get; private set; }
        public int Days { get; private set; }

        public Age(DateTime from, DateTime to)
        {
            int months = (to.Year - from.Year) * 12 + to.Month - from.Month;
            if (from.AddMonths(months) > to) months--;
            Years = months / 12;
            Months = months % 12;
            Days = (to - from.AddMonths(months)).Days;
        }
    }
}
