/*
 * Helpers that scale a TimeSpan down by an integer and pick the longer of two spans.
 */
using System;

namespace AldaLio.Translation.Client
{
	internal static class TimeSpanExtensions
	{
		public static TimeSpan Divide(this TimeSpan dividend, int divisor)
		{
			// Tick division truncates, and a zero divisor throws DivideByZeroException.
			return new TimeSpan(dividend.Ticks / divisor);
		}

		public static TimeSpan Max(this TimeSpan time1, TimeSpan time2)
		{
			// Compare returns 1 only when time1 is longer, so equal spans return time2.
			if (TimeSpan.Compare(time1, time2) == 1)
				return time1;

			return time2;
		}
	}
}
