/*
 * Validates three free-text user time fields through IDataErrorInfo: callers ask the indexer for
 * an error by property name, and null means the value is valid. All three fields follow the same
 * rules. An empty value counts as zero, and a comma is accepted as the decimal point. The number
 * must lie between 0 and 599.99, and no more than two digits may follow the point. Failures return
 * text looked up by resource key through LocalizedStrings.
 */
using System;

using System.ComponentModel;
using System.Globalization;
using Infrastructure.Services;

namespace Infrastructure.BusinessEntities
{
    public class UserTimes : IDataErrorInfo
    {
        public string UserTime1
        {
            get;
            set;
        }

        public string UserTime2 { get; set; }

        public string UserTime3 { get; set; }

        /// <summary>
        /// No object-level error is ever reported; all checks run per field in the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Any other column name returns null. A parse failure or an out-of-range value gives that
        /// field's own key, and too many fraction digits gives one key shared by all three fields.
        /// The fraction check runs second, so it wins when both rules fail, e.g. "600.123" gets the
        /// shared key.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = null;

                if (columnName == "UserTime1")
                {
                    try
                    {
                        double parsedValue = 0.0;
                        // Null or empty input skips parsing and is checked as "0", which passes
                        // both rules.
                        string userTimeString = "0";
                        if (!string.IsNullOrEmpty(UserTime1))
                        {
                           // Commas become points and parsing uses the invariant culture, so
                           // "12,5" and "12.5" both read as 12.5 in any locale. Text such as "abc"
                           // or "1.2.3" makes Parse throw and ends in the catch.
                           userTimeString = UserTime1.Replace(",", ".").Trim();
                           parsedValue = double.Parse(userTimeString, CultureInfo.InvariantCulture);
                        }
                        
                        if (parsedValue < 0 || parsedValue > 599.99)
                        {
                            error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG50");
                        }
                        // Only the text after the first point is counted. "12.345" passes the
                        // range test, but its three fraction digits switch the result to the
                        // shared key. "5." has an empty fraction and passes.
                        if (userTimeString.Contains("."))
                        {
                            if (userTimeString.Split('.')[1].Length > 2)
                            {
                                error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG67");
                            }
                        }
                    }
                    catch
                    {
                        error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG50");
                    }
                }

                // Same rules as UserTime1, with this field's own key for range and parse failures.
                if (columnName == "UserTime2")
                {
                    try
                    {
                        double parsedValue = 0.0;
                        string userTimeString = "0";
                        if (!string.IsNullOrEmpty(UserTime2))
                        {
                            userTimeString = UserTime2.Replace(",", ".").Trim();
                            parsedValue = double.Parse(userTimeString, CultureInfo.InvariantCulture);
                        }

                        if (parsedValue < 0 || parsedValue > 599.99)

                        {
                            error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG51");
                        }
                        if (userTimeString.Contains("."))
                        {
                            if (userTimeString.Split('.')[1].Length > 2)
                            {
                                error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG67");
                            }
                        }
                    }
                    catch
                    {

                        error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG51");
                    }
                }
                // Same rules again for the third field; both failure paths use its own key.
                if (columnName == "UserTime3")
                {
                    try
                    {
                        double parsedValue = 0.0;
                        string userTimeString = "0";
                        if (!string.IsNullOrEmpty(UserTime3))
                        {
                            userTimeString = UserTime3.Replace(",", ".").Trim();
                            parsedValue = double.Parse(userTimeString, CultureInfo.InvariantCulture);
                        }

                        if (parsedValue < 0 || parsedValue > 599.99)
                        {
                            error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG52");
                        }
                        if (userTimeString.Contains("."))
                        {
                            if (userTimeString.Split('.')[1].Length > 2)
                            {
                                error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG67");
                            }
                        }
                    }
                    catch
                    {
                        error = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG52");
                    }
                }
                return error;
            }
        }
    }
}
