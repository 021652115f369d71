// Stand-in for Xamarin.CommunityToolkit's SafeArea and its XAML type converter, written for this
// project.
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// Which edges of a view keep clear of the system bars (notch, status and navigation bars).
    /// </summary>
    [TypeConverter(typeof(SafeAreaTypeConverter))]
    public struct SafeArea
    {
        public SafeArea(bool uniform)
            : this(uniform, uniform, uniform, uniform)
        {
        }

        public SafeArea(bool left, bool top, bool right, bool bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Left { get; }

        public bool Top { get; }

        public bool Right { get; }

        public bool Bottom { get; }
    }

    /// <summary>
    /// Reads "True" (every edge) or "left,top,right,bottom", e.g. "False,True,False,False".
    /// </summary>
    [TypeConversion(typeof(SafeArea))]
    public class SafeAreaTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var edges = (value ?? string.Empty).Split(',').Select(s => bool.Parse(s.Trim())).ToArray();
            return edges.Length switch
            {
                1 => new SafeArea(edges[0]),
                4 => new SafeArea(edges[0], edges[1], edges[2], edges[3]),
                _ => throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(SafeArea)}")
            };
        }
    }
}
