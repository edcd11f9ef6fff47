/*
 * Static converters between the game's stored formats and its types: comma-joined int lists, JSON
 * arrays, JavaScript millisecond timestamps and notification JSON objects. It also shapes Arabic
 * text line by line for NGUI labels.
 */
using System;
using System.Collections.Generic;
using ArabicSupport;
using JsonOrg;

public static class UnityConstants
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static string ConvertIntArrayToString(int[] array)
    {
        return string.Join(",", Array.ConvertAll(array, i => i.ToString()));
    }

    /// <summary>
    /// A null or empty string gives an empty array. Otherwise the string is split on commas and
    /// each part parsed, so "1,2,3" becomes [1,2,3] and a malformed part throws FormatException.
    /// </summary>
    public static int[] ConvertStringToIntArray(string str)
    {
        if (string.IsNullOrEmpty(str))
            return new int[0];
        return Array.ConvertAll(str.Split(','), int.Parse);
    }

    public static int[] ConvertJsonArrayToIntArray(JsonArray array)
    {
        int[] result = new int[array.Length()];
        for (int i = 0; i < result.Length; i++)
            result[i] = array.GetInt(i);
        return result;
    }

    public static string[] ConvertJsonArrayToStringArray(JsonArray array)
    {
        string[] result = new string[array.Length()];
        for (int i = 0; i < result.Length; i++)
            result[i] = array.GetString(i);
        return result;
    }

    /// <summary>
    /// The input counts milliseconds since 1970 UTC and the result is in local time.
    /// ConvertDateTimeToJSDate reverses this, and its cast drops fractions of a millisecond.
    /// </summary>
    public static DateTime ConvertJSDateToDateTime(long milliseconds)
    {
        return epoch.AddMilliseconds(milliseconds).ToLocalTime();
    }

    static long ConvertDateTimeToJSDate(DateTime date)
    {
        return (long)(date.ToUniversalTime() - epoch).TotalMilliseconds;
    }

    public static List<NGuiNotification> ConvertJsonArrayToNGuiNotification(JsonArray array)
    {
        List<NGuiNotification> result = new List<NGuiNotification>();
        for (int i = 0; i < array.Length(); i++)
            result.Add(ConvertJsonObjectToNGuiNotification(array.GetJsonObject(i)));
        return result;
    }

    /// <summary>
    /// The type string must name an enum member exactly, or Enum.Parse throws. A JSON null in data
    /// becomes a null data field.
    /// </summary>
    public static NGuiNotification ConvertJsonObjectToNGuiNotification(JsonObject obj)
    {
        return new NGuiNotification(
            obj.GetString("id"),
            (NGuiNotification.NotiType)Enum.Parse(typeof(NGuiNotification.NotiType), obj.GetString("type")),
            obj.GetString("relatedUser"),
            ConvertJSDateToDateTime(obj.GetLong("date")),
            obj.IsNull("data") ? null : obj.GetJsonObject("data"));
    }

    public static JsonObject ConvertNGuiNotificationToJsonObject(NGuiNotification notification)
    {
        return new JsonObject()
            .Put("id", notification.id)
            .Put("type", notification.type.ToString())
            .Put("relatedUser", notification.relatedUser)
            .Put("date", ConvertDateTimeToJSDate(notification.date))
            .Put("data", notification.data);
    }

    /// <summary>
    /// Each line is shaped on its own and the lines are joined again with "\n", so line breaks keep
    /// their places.
    /// </summary>
    public static string ConvertToNGUIArabicText(string text)
    {
        return string.Join("\n", Array.ConvertAll(text.Split('\n'), line => ArabicFixer.Fix(line, false, false)));
    }
}
