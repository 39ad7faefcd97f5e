// Stands in for WPF's font types (System.Windows.Media.FontFamily and Fonts) and System.Windows.Visibility when the tests run under Mono.
using System;
using System.Collections.Generic;

namespace System.Windows.Media
{
    /// <summary>A font family by its name; two families with the same name (any case) are equal.</summary>
    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; }

        public override bool Equals(object o)
        {
            return o is FontFamily family && string.Equals(family.Source, Source, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Source ?? string.Empty).ToUpperInvariant().GetHashCode();
        }
    }

    public static class Fonts
    {
        /// <summary>The families installed on the machine: the host (the test) adds them.</summary>
        public static ICollection<FontFamily> SystemFontFamilies { get; } = new List<FontFamily>();
    }
}

namespace System.Windows
{
    /// <summary>Whether an element shows (WPF's enum, so that a view model with a field of it loads).</summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
