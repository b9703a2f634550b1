/*
 * Formats the currency figures of the menu with thousands separators: "1234567" becomes "1,234,567".
 */
using System.Globalization;

public static class NumberFormat
{
    public static string Convert(string number)
    {
        return long.Parse(number).ToString("N0", CultureInfo.InvariantCulture);
    }
}
