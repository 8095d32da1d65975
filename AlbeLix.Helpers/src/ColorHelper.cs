/*
 * Converts WPF colors between ARGB and hue/saturation/value/opacity, shifts a color in that space,
 * and samples a gradient at an offset. ModifyHSVA converts a color to HSVA, applies the changes,
 * clamps saturation, value and opacity to [0,1] and converts back. Hue is not clamped; it wraps
 * around. Channels are made with Convert.ToByte, which rounds to the nearest integer and throws
 * OverflowException outside 0 to 255.
 */
using System;
using System.Linq;
using SysColor = System.Windows.Media.Color;

namespace AlbeLix.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// Create a color from an HTML color string (e.g. "#FF002D", "#C0FFEE44"):
        /// </summary>
        public static SysColor ColorFromString(string colorString)
        {
            // Throws for strings the converter cannot parse; named colors are accepted as well as
            // hex.
            return (SysColor) System.Windows.Media.ColorConverter.ConvertFromString(colorString);
        }

        /// <summary>
        /// Create a Color from hue (degrees), saturation [0,1], value [0,1]
        /// </summary>
        public static SysColor ColorFromHSVA(double hue, double sat, double val, double opa = 1)
        {
            // Value and opacity are expected in [0,1]; larger or negative inputs overflow in
            // Convert.ToByte.
            val *= 255;
            opa *= 255;

            // opacity
            byte opaqueByte = Convert.ToByte(opa);

            // if sat==0, then return grayscale color.
            byte byteVal = Convert.ToByte(val);
            // With no saturation, hue is irrelevant and all three channels equal the value.
            if (sat.IsZero())
                return SysColor.FromArgb(opaqueByte, byteVal, byteVal, byteVal);

            // Modulo (%) fails for negative numbers. Thus this...             
            while (hue < 0) hue += 360;
            while (hue >= 360) hue -= 360;

            // determine sector 0..5 (0-360°)
            int sector = Convert.ToInt32(Math.Floor(hue / 60)) % 6;

            // hue offset in sector 0..1 [0°-60°]
            double sectorOffset = hue / 60 - Math.Floor(hue / 60);

            // Create factors which correspond to S and V
            byte byteValS0 = Convert.ToByte(val * (1 - sat));
            // byteValS0 is the minimum channel, byteValSO falls across the sector and byteValSO2
            // rises. For hue 90, sat 1, val 1: sector 1, offset 0.5, so SO is 128 and the result
            // is (128, 255, 0).
            byte byteValSO = Convert.ToByte(val * (1 - sat * sectorOffset));
            byte byteValSO2 = Convert.ToByte(val * (1 - sat * (1 - sectorOffset)));

            // Each sector fixes which channel is at maximum, which is at minimum and which one
            // moves; sector 5 takes the default branch.
            switch (sector)
            {
                case 0:
                    return SysColor.FromArgb(opaqueByte, byteVal, byteValSO2, byteValS0);
                case 1:
                    return SysColor.FromArgb(opaqueByte, byteValSO, byteVal, byteValS0);
                case 2:
                    return SysColor.FromArgb(opaqueByte, byteValS0, byteVal, byteValSO2);
                case 3:
                    return SysColor.FromArgb(opaqueByte, byteValS0, byteValSO, byteVal);
                case 4:
                    return SysColor.FromArgb(opaqueByte, byteValSO2, byteValS0, byteVal);
                default:
                    return SysColor.FromArgb(opaqueByte, byteVal, byteValS0, byteValSO);
            }
        }

        /// <summary>
        /// Convert a Color to hue (degrees), saturation [0,1], value [0,1].
        /// </summary>
        public static (double hue, double saturation, double value, double opacity) ColorToHSVA(SysColor color)
        {
            // For R=255, G=128, B=0: max 255, min 0, delta 255, red is max, so hue = 128/255*60 ≈
            // 30.1, saturation 1, value 1.
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            double delta = max - min;
            double opacity = color.A / 255.0;

            // Grays have no hue; returning early also avoids dividing by a zero delta.
            if (delta.IsZero())
                return (hue: 0, saturation: 0, value: max / 255.0, opacity: opacity);

            double hue;
            // When channels tie for the maximum, red is checked before green, and green before
            // blue.
            if (max.Equals(color.R))
                hue = (color.G - color.B) / delta;
            else if (max.Equals(color.G))
                hue = 2.0 + (color.B - color.R) / delta;
            else
                hue = 4.0 + (color.R - color.G) / delta;
            hue *= 60.0;

            // Delta is positive here, so max is at least 1 and the division is safe. A negative
            // hue from the red branch is then wrapped into [0, 360).
            double saturation = delta / max;
            double value = max / 255.0;

            while (hue < 0) hue += 360;
            return (hue: hue, saturation: saturation, value: value, opacity: opacity);
        }

        public static SysColor ModifyHSVA(this SysColor color,
            double hueDelta = 0,
            double satFactor = 1,
            double valFactor = 1,
            double opaFactor = 1)
        {
            (double hue, double sat, double val, double opa) = ColorToHSVA(color);
            // The hue delta is not clamped; ColorFromHSVA wraps any hue into [0, 360).
            return ColorFromHSVA(hue + hueDelta,
                (sat * satFactor).Clamp(0, 1),
                (val * valFactor).Clamp(0, 1),
                (opa * opaFactor).Clamp(0, 1));
        }

        /// <summary>
        /// Needs at least one stop; an empty collection throws at stops[0]. Sorting works on a copy
        /// and leaves the collection's order unchanged.
        /// </summary>
        public static SysColor GetColorAtOffset(this System.Windows.Media.GradientStopCollection gsc, double offset)
        {
            var stops = gsc.OrderBy(s => s.Offset).ToArray();

            // points outside gradient range will be the extremes
            if (offset <= stops[0].Offset) return stops[0].Color;
            // With a single stop, every offset returns that stop's color.
            if (offset >= stops[stops.Length - 1].Offset) return stops[stops.Length - 1].Color;

            // there guaranteed to be a stop before and after offset, because of prec. tests.
            var s0 = stops.Last(s => s.Offset <= offset);
            // s0 is the last stop at or before the offset and s1 is the first stop after it. When
            // stops share an offset, the later one in sorted order is used as s0.
            var s1 = stops.First(s => s.Offset > offset);

            // for safety, round the absolute position to 3 decimal places
            float relativePosition = (float) Math.Round((offset - s0.Offset) / (s1.Offset - s0.Offset), 3);

            // Each channel is interpolated separately by the rounded relative position. For
            // example, offset 0.3 between stops at 0.2 and 0.6 gives 0.25.
            return new SysColor()
            {
                A = (byte) MathHelper.Lerp(s0.Color.A, s1.Color.A, relativePosition),
                R = (byte) MathHelper.Lerp(s0.Color.R, s1.Color.R, relativePosition),
                G = (byte) MathHelper.Lerp(s0.Color.G, s1.Color.G, relativePosition),
                B = (byte) MathHelper.Lerp(s0.Color.B, s1.Color.B, relativePosition)
            };
        }
    }
}
