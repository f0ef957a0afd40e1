/*
 * Removes a suffix repeatedly, ignoring case by default: "fooBarbar" trimmed by "bar" gives "foo".
 */
using System;
using UnityEngine;

public static class StringExtensionMethods 
{
    public static string TrimEnd(this string inputText, string trimText, StringComparison comparisonType = StringComparison.CurrentCultureIgnoreCase)
    {
        // An empty trimText is skipped because every string ends with it and the loop would never
        // stop.
        if (!string.IsNullOrEmpty(trimText))
            while (!string.IsNullOrEmpty(inputText) && inputText.EndsWith(trimText, comparisonType))
                inputText = inputText.Substring(0, inputText.Length - trimText.Length);
        return inputText;
    }
}
