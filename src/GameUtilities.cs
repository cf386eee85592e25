/*
 * Holds static text helpers for display: short currency amounts with suffixes, compact durations,
 * offline seconds since a saved time string, setting a UI Text, and parsing bytes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class GameUtilities
{
    public struct Currencies
    {
        private static string[] format = new string[] {"K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af", "ag", "ah", "ai", "aj", "ak", "al", "am", "an", "ao", "ap", "aq", "ar", "as", "at", "au", "av", "aw", "ax", "ay", "az" };

        /// <summary>
        /// Below 10000 the value is rounded to a whole number; otherwise it divides by 1000 until
        /// it is under 10000. For example, 12345 gives 12.345, which becomes "12.3K", and 1234567
        /// gives 1234.567, which becomes "1235K".
        /// </summary>
        public static string Convert(double input) 
		{
            if ( (input) < 10000) return Math.Round(input).ToString();

            double keepIt = 0;
            for (int i = 0; i < format.Length; i++)
			{
                keepIt = (input) / Math.Pow(1000, i + 1);
                if (keepIt < 10000) return Math.Round(keepIt, (keepIt >= 100) ? 0 : 1)+format[i];
            }
            // A value too large for every suffix returns the last quotient with no suffix.
            return keepIt.ToString();
        }
	}
    public struct DateTime
	{     
		/// <summary>
		/// Only the two largest units are shown, and a zero second unit is left out. For example,
		/// 90061 seconds gives day 1 and hour 1, so "1d1h".
		/// </summary>
		public static string Convert(int second)
		{

			int day = second / (24 * 3600);
			int hour = (second % (24 * 3600)) / 3600;
            int minute = (second % 3600) / 60;
            int conSecond = second % 60;

			if(day > 0)
            {
				return day + "d" + (hour <= 0 ? string.Empty : hour + "h");
            }
			else if(hour > 0)
            {
				return hour + "h" + (minute <= 0 ? string.Empty : minute + "m");
			}
            else if (minute > 0)
            {
				return minute + "m" + (conSecond <= 0 ? string.Empty : conSecond + "s");
            }

			return conSecond + "s";
		}
		public static int Offline(string dateTime)
		{
			// An empty string means no saved time, so it counts as zero offline seconds.
			if(dateTime == string.Empty)
			{
				return 0;
			}

			return (int)Math.Round(System.DateTime.Now.Subtract(System.Convert.ToDateTime(dateTime)).TotalSeconds);
		}
	}
    public struct String
	{
		/// <summary>
		/// One shared builder is used for every call and cleared after each use.
		/// </summary>
		private static StringBuilder stringBuilder = new StringBuilder();
        public static void ToText(Text text, string content)
        {
            if(text == null)
            {
                return;
            }


            if (content != null)
			{
               text.text = stringBuilder.Append(content).ToString();
               stringBuilder.Remove(0, stringBuilder.Length);

            }
        }
	}
	 
	public static byte OnStringToByte(string str)
	{
		byte value = 0;
		if(str != null)
		{
			// TryParse leaves value at 0 when the text is not a valid byte.
			byte.TryParse(str, out value);
		}

		return value;
	}
}
