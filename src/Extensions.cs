/*
 * String helpers that turn snake_case names into display text or PlayMaker event names;
 * Effect.Execute uses the upper-case form.
 */
using UnityEngine;

public static class Extensions
{
    public static string UppercaseFirst( this string s )
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s)) {
            // Null input also returns an empty string instead of failing on s[0].
            return string.Empty;
        }
        // Return char and concat substring.
        return char.ToUpper(s[0]) + s.Substring(1);
    }
    
    public static string SnakeCaseToCapitalizedCase(this string s) {
        if (string.IsNullOrEmpty(s)) {
            return string.Empty;
        }
        // Example: pick_up_item becomes "Pick Up Item". A doubled underscore leaves an empty
        // segment, which shows as two spaces.
        string[] strings = s.Split('_');
        for(int i = 0; i < strings.Length; i++) {
            strings[i] = UppercaseFirst(strings[i]);
        }

        return string.Join(" ", strings);
        
    }

    public static string SnakeCaseToUpperCase(this string s)
    {
        if (string.IsNullOrEmpty(s)) {
            return string.Empty;
        }
        string[] strings = s.Split('_');
        for(int i = 0; i < strings.Length; i++) {
            // Example: open_door becomes "OPEN DOOR".
            strings[i] = strings[i].ToUpper();
        }

        return string.Join(" ", strings);
    }
}
