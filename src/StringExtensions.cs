/*
 * String conversions that fall back to defaults instead of throwing. ToBoolean accepts only two
 * exact spellings, ToEnum matches names case-sensitively, and the numeric parsers use the
 * invariant culture and return 0 on failure. ToPascalCase splits on spaces and underscores and
 * capitalizes each word.
 */
using System;
using System.Globalization;

public static class StringExtensions
{
    public static bool ToBoolean(this string str)
    {
        if (str == "true" || str == "True")
            return true;
        return false;
    }

    public static T ToEnum<T>(this string str)
    {
        string[] names = Enum.GetNames(typeof(T));
        int index = 0;
        for (; index < names.Length; ++index)
        {
            if (names[index] == str)
                break;
        }

        if (index == names.Length)
            return default(T);
        // GetNames and GetValues return entries in the same order, so the name's index selects the
        // matching value. An unknown name gives default(T), the enum's zero value.
        return (T)Enum.GetValues(typeof(T)).GetValue(index);
    }

    public static float ToFloat(this string str)
    {
        float number = 0.0f;
        float.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        return number;
    }

    public static int ToInteger(this string str)
    {
        int number = 0;
        if (!string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str))
            int.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
        return number;
    }


    /// <summary>
    /// foo_bar -> FooBar
    /// If withSpace is set to true, foo_bar -> Foo Bar
    /// </summary>
    public static string ToPascalCase(this string str, bool withSpace = false)
    {
        if (str == null)
            return str;
        // Strings of 0 or 1 characters skip splitting and are only upper-cased, so "a" becomes
        // "A".
        if (str.Length < 2)
            return str.ToUpper();

        string[] names = str.Split(new char[] { ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);
        string result = "";
        foreach (string name in names)
        {
            string spaceStr = withSpace && !string.IsNullOrEmpty(result) ? " " : "";
            result += spaceStr + name.Substring(0, 1).ToUpper() + name.Substring(1).ToLower();
        }
        return result;
    }
}
