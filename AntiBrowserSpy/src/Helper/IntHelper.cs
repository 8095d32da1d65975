/*
 * Holds two int extension methods. IsInRange checks an inclusive range, so 5.IsInRange(1, 5) is
 * true. Clamp pins a value into [min, max], so 12.Clamp(0, 10) gives 10.
 */
namespace AntiBrowserSpy.Helper
{
    public static class IntHelper
    {
        public static bool IsInRange(this int value, int firstValidValue, int lastValidValue)
        {
            return value >= firstValidValue && value <= lastValidValue;
        }

        public static int Clamp(this int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }
    }
}
