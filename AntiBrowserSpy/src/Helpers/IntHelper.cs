/*
 * Inclusive range test and clamp for ints: 5.Clamp(0, 3) gives 3, and 3.IsInRange(0, 3) is true.
 */
namespace AntiBrowserSpy.Helpers;

public static class IntHelper
{
    public static bool IsInRange(this int value, int firstValidValue, int lastValidValue)
    {
        return value >= firstValidValue && value <= lastValidValue;
    }

    public static int Clamp(this int value, int min, int max)
    {
        return value < min ? min : value > max ? max : value;
    }
}
