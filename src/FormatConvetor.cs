/*
 * Static helpers that turn seconds into clock strings and integers into comma-grouped numbers.
 * CurrencyFormat and RecheckStringLength share the static fields str, strings and
 * figureInsertCommaIndex, so each CurrencyFormat call overwrites what the previous call left.
 */
using UnityEngine;

public class FormatConvetor:MonoBehaviour
{
	private static string str;
	private static string[] strings;
	private static int figureInsertCommaIndex;

	//float秒數格式轉換為分:秒.毫秒
	public static string TimeFormatTo_mm_ss_ms(float t)
	{
		// Rounds to two decimals, then slices the text: the last two characters are hundredths and
		// everything before the separator is whole seconds. Example: 125.456 gives "125.46", which
		// is 2 minutes and 5 seconds, so the result is 2:05.46.
		string result = t.ToString("f2");
		string decimalStr = result.Remove(0, result.Length - 2);
		string integerStr = result.Remove(result.Length - 3);
		int integer = int.Parse(integerStr);
		int minute = integer / 60;
		integer %= 60;
		integerStr = integer.ToString();

		if(integerStr.Length == 1)
			integerStr = "0" + integerStr;

		return minute + ":" + integerStr + "." + decimalStr;
	}

	//float秒數格式轉換為分:秒
	public static string TimeFormatTo_mm_ss(float t)
	{
		// The same slicing without the hundredths. For example, 59.996 rounds to "60.00" and shows
		// 1:00.
		string result = t.ToString("f2");
		string integerStr = result.Remove(result.Length - 3);
		int integer = int.Parse(integerStr);
		int minute = integer / 60;
		integer %= 60;
		integerStr = integer.ToString();

		if(integerStr.Length == 1)
			integerStr = "0" + integerStr;

		return minute + ":" + integerStr;
	}

	//int秒數格式轉換為時:分:秒
	public static string TimeFormatTo_hh_mm_ss(int sceond)
	{
		// Example: 3725 gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, producing 1:02:05. Hours
		// are not padded.
		int hour = Mathf.FloorToInt(sceond / 60f / 60f);
		int minute = Mathf.FloorToInt(sceond / 60f) % 60;
		int second = sceond % 60;

		string hourStr = hour.ToString();
		string minuteStr = minute.ToString();
		string secondStr = second.ToString();

		if(minuteStr.Length == 1)
			minuteStr = "0" + minuteStr;

		if(secondStr.Length == 1)
			secondStr = "0" + secondStr;

		return hourStr + ":" + minuteStr + ":" + secondStr;
	}

	//貨幣格式轉換為每3位插入","
	public static string CurrencyFormat(int num)
	{
		figureInsertCommaIndex = 0;
		// Works on the absolute value; the sign is restored when returning.
		str = Mathf.Abs(num).ToString();
		int arraySize = Mathf.FloorToInt(str.Length / 3);

		if(str.Length <= 3)
			return (num < 0 ? "-" : "") + str;

		// arraySize is the comma count: digits / 3, minus one when the length is an exact multiple
		// of 3. So 1234567 gets 2 commas and 123456 gets 1.
		if(str.Length % 3 == 0)
			arraySize--;

		strings = new string[arraySize];

		RecheckStringLength();

	    return (num < 0 ? "-" : "") + str;
	}

	private static void RecheckStringLength()
	{
		// Recursively peels the last three digits into strings until at most three remain, then
		// appends the groups in reverse order of removal. Example: 1234567 stores 567 then 234,
		// leaves 1, and builds 1,234,567.
		if(str.Length >= 4)
		{
			strings[figureInsertCommaIndex] = str.Substring(str.Length - 3);
			str = str.Remove(str.Length - 3);
			figureInsertCommaIndex++;
				
			RecheckStringLength();
		}
		else
		{
			for(int i=0; i<strings.Length; i++)
				str = str + "," + strings[strings.Length - i - 1];
		}
	}

	public static string ReplaceIndex(string res, int index, string str)
	{
		// Replaces the single character at index with str, so ("abc", 1, "XY") gives "aXYc". index
		// must lie inside res.
		return res.Substring(0, index) + str + res.Substring(index + 1, res.Length - index - 1);
	}
}
