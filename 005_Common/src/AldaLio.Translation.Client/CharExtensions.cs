/*
 * Tests whether a character's code is 255 or lower.
 */
namespace AldaLio.Translation.Client
{
	internal static class CharExtensions
	{
		public static bool IsBasicLatin(this char ch)
		{
			return ch <= 255;
		}
	}
}
