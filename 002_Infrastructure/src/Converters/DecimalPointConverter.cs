/*
 * Static string helpers that reformat numbers between the plain digit strings used for device data
 * and the forms shown or stored by the application. The decimal helpers put a point a fixed number
 * of digits from the right. The time helper builds hh:mm:ss. The preset, prescaler and user time
 * helpers pad or cut input to fixed-width digit strings with no point.
 */
using System;
using System.Linq;
using System.Text;


namespace Infrastructure.Converters
{
    /// <summary>
    /// CLass used to convert decimal values.
    /// </summary>
    public class DecimalPointConverter
    {
        /// <summary>
        /// Converts the decimal Value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="decimalPoints">The decimal points.</param>
        /// <returns>The converted decimal value.</returns>
        public static string ConvertToDecimal(string value, int decimalPoints)
        {
            try
            {
                bool isNegative = false;
                // The sign is removed first so the digit count covers digits only, then added back
                // at the end: "-12345" with 2 gives "-123.45".
                if (value.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                {
                    value = value.Substring(1);
                    isNegative = true;
                }

                // Zero or negative decimalPoints leave the digits as given, without a point.
                if (decimalPoints > 0)
                {
                    // With more digits than decimal places, the point goes before the last
                    // decimalPoints digits: "12345" with 2 gives "123.45".
                    if (value.Length > decimalPoints)
                    {
                        string integerPart = value.Substring(0, value.Length-decimalPoints);
                        string fractionPart = value.Substring(value.Length - decimalPoints,  decimalPoints);
                        value = integerPart + ".";
                        value += fractionPart;
                    }
                    else
                    {
                        // Otherwise the value gets "0." plus enough zeros to fill the places: "5"
                        // with 3 gives "0.005", and "45" with 2 adds no zeros and gives "0.45".
                        StringBuilder sb = new StringBuilder();
                        sb.Append("0.");
                        for (int i = 1; i <= (decimalPoints - value.Length); i++)
                        {
                            sb.Append("0");
                        }
                        value = sb + value;
                    }
                }

                if (isNegative)
                {
                    value = "-" + value;
                }
            }
            catch
            {
                // The catch rethrows the original exception unchanged, so callers see exactly what
                // Substring or Split threw.
                throw;
            }
            return value;
        }

        /// <summary>
        /// Converts the read data to decimal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="decimalPoints">The decimal points.</param>
        /// <returns>The converted decimal value.</returns>
        public static string ConvertReadDataToDecimal(string value, int decimalPoints)
        {
            try
            {
                bool isNegative = false;
                // Read data is expected as a prefix, a space, then the number. Only the token
                // after the first space is used, and input with no space throws
                // IndexOutOfRangeException.
                value = value.Split(' ')[1];
                if (value.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                {
                    value = value.Substring(1);
                    isNegative = true;
                }

                if (decimalPoints > 0)
                {
                    if (value.Length > decimalPoints)
                    {
                        // Same placement as ConvertToDecimal: "R -1234" with 2 gives "-12.34".
                        value = value.Insert(value.Length - decimalPoints, ".");
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("0.");
                        for (int i = 1; i <= (decimalPoints - value.Length); i++)
                        {
                            sb.Append("0");
                        }
                        value = sb + value;
                    }
                }

                if (isNegative)
                {
                    value = "-" + value;
                }
            }
            catch
            {
                throw;
            }
            return value;
        }

        /// <summary>
        /// Converts the read data to a time of the form hh:mm:ss.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted string.</returns>
        public static string ConvertReadDataToTimeUnit(string value)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                value = value.Split(' ')[1];
                // Digits shorter than six are padded with zeros on the right, so "1234" becomes
                // "123400".
                if (value.Length != 6)
                {
                    for (int i = 6; i > value.Length; i--)
                    {
                        sb.Append("0");
                    }
                    value = value + sb;
                }
                // A colon is put after the hours, then after the minutes; the second index is 5
                // because the first colon shifted the text. "123400" becomes "12:34:00". Input
                // longer than six digits is returned as is, with no colons.
                if (value.Length == 6)
                {
                    value = value.Insert(2, ":");
                    value = value.Insert(5, ":");
                }
            }
            catch
            {
                throw;
            }
            return value;
        }

        /// <summary>
        /// Converts the preset Value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted preset value.</returns>
        public static string PresetConversion(string value)
        {
            try
            {
                string temp = string.Empty;
                if (!string.IsNullOrEmpty(value))
                {
                    // Every minus sign is removed before sizing, and one is put back in front if
                    // any was present.
                    string str = value.Replace("-", "");
                    // The left-most PresetvalueLength (6) digits are kept, or zeros are added on
                    // the left: "-123" gives "-000123", and "12345678" gives "123456". Null or
                    // empty input is returned unchanged.
                    if ((str.Length > Constants.MelvadexConstants.PresetvalueLength))
                    {
                        str = str.Substring(0, Constants.MelvadexConstants.PresetvalueLength);
                    }
                    else
                    {
                        for (int i = 1; i <= Constants.MelvadexConstants.PresetvalueLength - str.Length; i++)
                        {
                            temp = "0" + temp;
                        }
                        str = temp + str;
                    }
                    if (value.Contains("-"))
                    {
                        value = "-" + str;
                    }
                    else
                    {
                        value = str;
                    }
                }
            }
            catch
            {
                throw;
            }
            return value;
        }

        /// <summary>
        /// Converts the Prescaler Value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted prescaler value.</returns>
        public static string PrescalerConversion(string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string str = string.Empty;

                    // A comma is accepted as the point. The result has no point: two integer
                    // digits are followed by four fraction digits.
                    value = value.Replace(",", ".");
                    if (value.Contains("."))
                    {
                        string[] parts = value.Split('.');
                        // The integer part is padded on the left to two digits, and the fraction
                        // is padded on the right or cut to four: "1.5" gives "015000", and
                        // "12.34567" gives "123456".
                        for (int i = 1; i <= 2 - parts[0].Length; i++)
                        {
                            str = "0" + str;
                        }
                        parts[0] = str + parts[0];
                        if (parts[1].Length < 4)
                        {
                            str = string.Empty;
                            for (int i = 1; i <= 4 - parts[1].Length; i++)
                            {
                                str = "0" + str;
                            }
                            parts[1] = parts[1] + str;
                        }
                        else
                        {
                            parts[1] = parts[1].Substring(0, 4);
                        }
                        value = parts[0] + parts[1];
                    }
                    else
                    {
                        // Without a point, a single digit is treated as the integer part: "7"
                        // gives "070000".
                        if (value.Length == 1)
                        {
                            value = "0" + value + "0000";
                        }
                        else if (value.Length < 6)
                        {
                            // Two to five digits are padded with zeros on the right to six, e.g.
                            // "12" gives "120000"; six or more are cut to the first six.
                            for (int i = 1; i <= 6 - value.Length; i++)
                            {
                                str = "0" + str;
                            }
                            value = value + str;
                        }
                        else
                        {
                            value = value.Substring(0, 6);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return value;
        }

        /// <summary>
        /// Converts the User Times.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted user time value.</returns>
        public static string UserTimesConversion(string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string str = string.Empty;

                    // Same scheme as PrescalerConversion, but with three integer digits and two
                    // fraction digits. The five-digit result holds values up to 599.99, the upper
                    // limit checked by UserTimes.
                    value = value.Replace(",", ".");
                    if (value.Contains("."))
                    {
                        string[] parts = value.Split('.');
                        // "5.5" gives "005" + "50" = "00550", and "12.345" gives "01234".
                        for (int i = 1; i <= 3 - parts[0].Length; i++)
                        {
                            str = "0" + str;
                        }
                        parts[0] = str + parts[0];
                        if (parts[1].Length < 2)
                        {
                            str = string.Empty;
                            for (int i = 1; i <= 2 - parts[1].Length; i++)
                            {
                                str = "0" + str;
                            }
                            parts[1] = parts[1] + str;
                        }
                        else
                        {
                            parts[1] = parts[1].Substring(0, 2);
                        }
                        value = parts[0] + parts[1];
                    }
                    else
                    {
                        // Without a point, one or two digits are the whole integer part: "7" gives
                        // "00700", and "12" gives "01200".
                        if (value.Length == 1)
                        {
                            value = "00" + value + "00";
                        }
                        else if (value.Length == 2)
                        {
                            value = "0" + value + "00";
                        }
                        else if (value.Length < 5)
                        {
                            // Three or four digits are padded on the right to five, e.g. "123"
                            // gives "12300"; five or more are cut to the first five.
                            for (int i = 1; i <= 5 - value.Length; i++)
                            {
                                str = "0" + str;
                            }
                            value = value + str;
                        }
                        else
                        {
                            value = value.Substring(0, 5);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return value;
        }
    }
}
