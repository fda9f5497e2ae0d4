/*
 * Static date and time helpers. They return local and UTC now, parse strings leniently, give
 * whole-second differences, read the time from a NIST web service, and find the latest date on a
 * given weekday. Both GetLastDay overloads pass through StringToDateTime, and the one taking a
 * DateTime uses it to drop the time of day.
 */
using UnityEngine;
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;

public class TimeTools
{

    /// <summary>
    /// 当前Utc的DateTime
    /// </summary>
    /// <returns></returns>
    public static DateTime NowDateTime_Utc()
    {
        return DateTime.UtcNow;
    }
    /// <summary>
    /// 当前DateTime
    /// </summary>
    /// <returns></returns>
    public static DateTime NowDateTime()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// 字符串类型的时间转换成DateTime
    /// </summary>
    /// <param name="stringDateTime"></param>
    /// <returns></returns>
    public static DateTime StringToDateTime(string stringDateTime)
    {
        DateTime result;
        // The TryParse return value is ignored, so an unparseable or null string yields
        // DateTime.MinValue instead of throwing.
        DateTime.TryParse(stringDateTime, out result);
        return result;
    }

    /// <summary>
    /// 获取指定的前一个时刻到另一个时刻所花费的时间
    /// </summary>
    /// <param name="targetDateTime">目标时刻</param>
    /// <param name="thsLastDateTime">前一个时刻到另一个时刻所花费的时间</param>
    /// <returns></returns>
    public static int GetTheLastDateTimeToTargetDateTimePassedSecond(DateTime targetDateTime, DateTime thsLastDateTime)
    {
        // Truncates toward zero and is negative when targetDateTime is the earlier one. For
        // example, 90.7 s gives 90.
        return (int)(targetDateTime - thsLastDateTime).TotalSeconds;
    }


    /// <summary>
    /// 从Nist服务器获取时间
    /// </summary>
    /// <returns></returns>
    public static DateTime GetNistTime()
    {
        // Stays MinValue when the status is not OK. Exceptions from GetResponse are not caught
        // here.
        DateTime dateTime = DateTime.MinValue;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(@"http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
        request.Method = "GET";
        request.Accept = "text/html, application/xhtml+xml, */*";
        request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
        request.ContentType = "application/x-www-form-urlencoded";
        request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
        if (response.StatusCode == HttpStatusCode.OK)
        {
            StreamReader sr = new StreamReader(response.GetResponseStream());
            string results = sr.ReadToEnd();
            // The lookbehind captures everything after time=" up to the next quote.
            string pattern = @"(?<=\btime="")[^""]*";
            string time = Regex.Match(results, pattern).Value;
            // The value is treated as microseconds since the Unix epoch, so dividing by 1000 gives
            // milliseconds; for example, 1000000 becomes 1000 ms. An empty match makes
            // Convert.ToInt64 throw.
            double milliseconds = Convert.ToInt64(time) / 1000.0;

            //返回时间
            dateTime = new System.DateTime(1970, 1, 1).AddMilliseconds(milliseconds).ToLocalTime();
        }
        return dateTime;
    }

    /// <summary>
    /// 获取上一个指定周期日期
    /// </summary>
    /// <param name="dateTime"></param>
    /// <param name="lastDayOfWeek"></param>
    /// <returns></returns>
    public static DateTime GetLastDay(string dateTime, DayOfWeek lastDayOfWeek)
    {
        return GetLastDay(StringToDateTime(dateTime), lastDayOfWeek);
    }
    /// <summary>
    /// 获取上一个周期日期
    /// </summary>
    /// <param name="dateTime"></param>
    /// <param name="lastDayOfWeek"></param>
    /// <returns></returns>
    public static DateTime GetLastDay(DateTime dateTime, DayOfWeek lastDayOfWeek)
    {
        // Steps back one day at a time, six steps at most. For example, Wednesday with a Monday
        // target takes two steps; a date already on that weekday is kept.
        if (dateTime.DayOfWeek != lastDayOfWeek)
        {
            while (dateTime.DayOfWeek != lastDayOfWeek)
            {
                dateTime = dateTime.AddDays(-1);
            }
        }
        // Formats and re-parses the date under the current culture to reset the time to midnight.
        dateTime = StringToDateTime(dateTime.ToShortDateString());
        return dateTime;
    }
}
