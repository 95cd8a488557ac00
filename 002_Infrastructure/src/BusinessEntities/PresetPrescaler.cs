/*
 * Validates user-typed text for three presets and a prescaler through IDataErrorInfo: a binding
 * asks the indexer with a property name and shows the returned localized message, or nothing when
 * it gets null. The three presets share one rule set and differ only in the message key used for
 * range and parse failures. Results depend on static settings in MelvadexConstants (time unit,
 * decimal point, counter kind) as they stand at each call. In the hour time unit a preset must be
 * a colon-separated time checked by ValidateTimeUnit; otherwise it must be a number with the
 * expected decimal form, range and digit count. Within a field each later failing check overwrites
 * the message, so only the last one is shown.
 */
namespace Infrastructure.BusinessEntities
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Infrastructure.Constants;
    using Infrastructure.Services;

    public class PresetPrescaler : IDataErrorInfo
    {
        /// <summary>
        /// Raw preset text; a comma is accepted as decimal separator, and empty or null text is
        /// validated as 0.
        /// </summary>
        public string Preset0 { get; set; }

        public string Preset1 { get; set; }

        public string Preset2 { get; set; }

        /// <summary>
        /// Raw prescaler text; empty or null text is validated as 1.
        /// </summary>
        public string Prescaler { get; set; }

        /// <summary>
        /// Gets Error.
        /// </summary>
        public string Error
        {
            // Always null, so no whole-object error is reported; every message comes from the
            // indexer.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Validates the Preset0, Preset1, Preset2, Prescaler.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Stays null for valid input and for any name other than the four handled below.
                string result = null;

                // Preset0
                if (columnName == "Preset0")
                {
                    // The try covers parsing and conversion, so malformed text becomes a message
                    // instead of an exception leaving the binding.
                    try
                    {
                        // These defaults mean empty or null text is checked as the string "0" with
                        // value 0.
                        var parsedValue = 0.0;
                        var preset0String = "0";
                        // In the hour unit only the time format is checked; the numeric, range and
                        // length checks below do not run.
                        if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                        {
                            if (!this.ValidateTimeUnit(Preset0))
                            {
                                result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG55");
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(Preset0))
                            {
                                // The comma becomes a dot and invariant parsing is used, so "1,5"
                                // and "1.5" both give 1.5 whatever the UI culture.
                                preset0String = Preset0.Replace(",", ".").Trim();
                                parsedValue = double.Parse(preset0String, CultureInfo.InvariantCulture);
                            }

                            // Length minus the dot's index counts the dot plus the digits after
                            // it, and must equal CurrentDecimalPoint; text without a dot passes
                            // only when CurrentDecimalPoint is 1 or less. With CurrentDecimalPoint
                            // 3: "12.34" gives 5 - 2 = 3 and passes, "12.3" gives 2 and fails,
                            // "12" fails. Empty text, checked as "0", also fails here whenever
                            // CurrentDecimalPoint is above 1.
                            if ((preset0String.Contains('.') && (((parsedValue >= (-999999) || parsedValue <= 999999) && MelvadexConstants.CurrentDecimalPoint != preset0String.Length - preset0String.IndexOf('.'))) || (!preset0String.Contains('.') && MelvadexConstants.CurrentDecimalPoint > 1)))
                            {
                                // The decimal-point message differs for the timer, whose decimal point is F2.
                                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG54");
                                }
                                else
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG53");
                                }
                            }
                            else if (parsedValue != 0)
                            {
                                if (parsedValue < (-999999) || parsedValue > 999999)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG35");
                                }
                            }

                            // Runs after the checks above and can overwrite their message. A minus
                            // sign and a dot are not counted as digits: with a limit of 6,
                            // "-123.45" has length 7, drops to 5 and passes, while "1234567" stays
                            // 7 and fails.
                            var lengthOfPreset0 = preset0String.Length;
                            if (lengthOfPreset0 > MelvadexConstants.PresetvalueLength)
                            {
                                if (preset0String.Contains('-'))
                                {
                                    lengthOfPreset0--;
                                }

                                if (preset0String.Contains('.'))
                                {
                                    lengthOfPreset0--;
                                }

                                if (lengthOfPreset0 > MelvadexConstants.PresetvalueLength)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG65");
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception, such as text that double.Parse cannot read, reports this
                        // preset's range message key.
                        result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG35");
                    }
                }

                // Preset1
                if (columnName == "Preset1")
                {
                    // Same steps as for Preset0; only the range and parse-failure message key
                    // differs.
                    try
                    {
                        var parsedValue = 0.0;
                        var preset1String = "0";
                        if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                        {
                            if (!this.ValidateTimeUnit(Preset1))
                            {
                                result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG55");
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(Preset1))
                            {
                                preset1String = Preset1.Replace(",", ".").Trim();
                                parsedValue = double.Parse(preset1String, CultureInfo.InvariantCulture);
                            }

                            if ((preset1String.Contains('.') && (((parsedValue >= (-999999) || parsedValue <= 999999) && MelvadexConstants.CurrentDecimalPoint != preset1String.Length - preset1String.IndexOf('.'))) || (!preset1String.Contains('.') && MelvadexConstants.CurrentDecimalPoint > 1)))
                            {
                                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG54");
                                }
                                else
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG53");
                                }
                            }
                            else if (parsedValue != 0)
                            {
                                if (parsedValue < (-999999) || parsedValue > 999999)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG36");
                                }
                            }

                            var lengthOfPreset1 = preset1String.Length;
                            if (lengthOfPreset1 > MelvadexConstants.PresetvalueLength)
                            {
                                if (preset1String.Contains('-'))
                                {
                                    lengthOfPreset1--;
                                }
                                if (preset1String.Contains('.'))
                                {
                                    lengthOfPreset1--;
                                }

                                if (lengthOfPreset1 > MelvadexConstants.PresetvalueLength)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG65");
                                }
                            }
                        }
                    }
                    catch
                    {
                        result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG36");
                    }
                }

                // Preset2
                if (columnName == "Preset2")
                {
                    // Same steps as for Preset0; only the range and parse-failure message key
                    // differs.
                    try
                    {
                        var parsedValue = 0.0;
                        var preset2String = "0";
                        if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                        {
                            if (!this.ValidateTimeUnit(Preset2))
                            {
                                result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG55");
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(Preset2))
                            {
                                preset2String = Preset2.Replace(",", ".").Trim();
                                parsedValue = double.Parse(preset2String, CultureInfo.InvariantCulture);
                            }

                            if ((preset2String.Contains('.') && (((parsedValue >= (-999999) || parsedValue <= 999999) && MelvadexConstants.CurrentDecimalPoint != preset2String.Length - preset2String.IndexOf('.'))) || (!preset2String.Contains('.') && MelvadexConstants.CurrentDecimalPoint > 1)))
                            {
                                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG54");
                                }
                                else
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG53");
                                }
                            }
                            else if (parsedValue != 0)
                            {
                                if (parsedValue < (-999999) || parsedValue > 999999)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG37");
                                }
                            }

                            var lengthOfPreset2 = preset2String.Length;
                            if (lengthOfPreset2 > MelvadexConstants.PresetvalueLength)
                            {
                                if (preset2String.Contains('-'))
                                {
                                    lengthOfPreset2--;
                                }
                                if (preset2String.Contains('.'))
                                {
                                    lengthOfPreset2--;
                                }

                                if (lengthOfPreset2 > MelvadexConstants.PresetvalueLength)
                                {
                                    result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG65");
                                }
                            }
                        }
                    }
                    catch
                    {
                        result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG37");
                    }
                }

                // Prescaler
                if (columnName == "Prescaler")
                {
                    try
                    {
                        // Empty or null prescaler text is checked as "1", which lies inside the
                        // allowed range.
                        var parsedValue = 1.0;
                        var prescalerString = "1";
                        if (!string.IsNullOrEmpty(Prescaler))
                        {
                            prescalerString = Prescaler.Replace(",", ".").Trim();
                            parsedValue = double.Parse(prescalerString, CultureInfo.InvariantCulture);
                        }

                        // The accepted range is 0.0001 to 99.9999 inclusive.
                        if (parsedValue < 0.0001 || parsedValue > 99.9999)
                        {
                            result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG38");
                        }

                        // More than four digits after the dot replaces any range message:
                        // "0.00001" first fails the range check and ends with the digit-count
                        // message.
                        if (prescalerString.Contains('.'))
                        {
                            if (prescalerString.Split(new char[] { '.' })[1].Length > 4)
                            {
                                result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG66");
                            }
                        }
                    }
                    catch
                    {
                        // Unparseable text reports the range message key.
                        result = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG38");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Validate the time unit.
        /// </summary>
        private bool ValidateTimeUnit(string presetOrPrescaler)
        {
            // Returns true only for text of at least 8 characters whose first three
            // colon-separated parts are whole numbers no greater than 99, 59 and 59; parts after
            // the third are not checked. "12:30:45" passes, "1:2:3" fails on length, "12:60:00"
            // fails on minutes.
            try
            {
                string[] hourMinSecMillDays = presetOrPrescaler.Split(':');

                // Fewer than three parts or a part that is not a number throws here, and is then
                // not a time either.
                if (presetOrPrescaler.Length < 8 || Convert.ToInt32(hourMinSecMillDays[0]) > 99 || Convert.ToInt32(hourMinSecMillDays[1]) > 59 || Convert.ToInt32(hourMinSecMillDays[2]) > 59)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                // Null text and every exception from Split or Convert.ToInt32 end here as false.
                return false;
            }
        }
    }
}
