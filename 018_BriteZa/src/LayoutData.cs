using System.Windows.Media;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// Defines how the LCD screen has to be drawn.
        /// </summary>
        public class LayoutData
        {
            /// <summary>
            /// Button style.
            /// </summary>
            public ButtonStyle ButtonStyle { get; set; }

            /// <summary>
            /// Text style.
            /// </summary>
            public TextSize TextSize { get; set; }

            /// <summary>
            /// Indicates whether the specified <see cref="LayoutData"/> instances hold the same value.
            /// </summary>
            /// <param name="lhs">A <see cref="LayoutData"/> object.</param>
            /// <param name="rhs">A <see cref="LayoutData"/> object.</param>
            /// <returns>true if <paramref name="lhs"/> has the same value as <paramref name="rhs"/>; otherwise, false.</returns>
            public static bool Equals(LayoutData lhs, LayoutData rhs)
            {
                // Two null references count as equal; a null and a non-null instance never do.
                if (lhs == null)
                {
                    if (rhs == null)
                    {
                        return true;
                    }
                    return false;
                }

                if (rhs == null)
                {
                    return false;
                }

                // Every drawable setting takes part, so two layouts are equal only when all of
                // them match.
                return lhs.ButtonStyle.Equals(rhs.ButtonStyle) &&
                       lhs.TextSize.Equals(rhs.TextSize) &&
                       lhs.LCDIntensity.Equals(rhs.LCDIntensity) &&
                       lhs.BackColor.Equals(rhs.BackColor) &&
                       lhs.ButtonBackColor.Equals(rhs.ButtonBackColor) &&
                       lhs.ForeColor.Equals(rhs.ForeColor) &&
                       lhs.ButtonForeColor.Equals(rhs.ButtonForeColor) &&
                       lhs.ButtonPressBackColor.Equals(rhs.ButtonPressBackColor);
            }

            /// <summary>
            /// Indicates whether the current <see cref="LayoutData"/> is equal to a specified object.
            /// </summary>
            /// <param name="obj">An object to compare with this instance.</param>
            /// <returns>true if <paramref name="obj"/> is equal to the current instance; otherwise, false.</returns>
            public override bool Equals(object obj)
            {
                try
                {
                    // A non-LayoutData argument becomes null through the as cast and therefore
                    // compares unequal.
                    return LayoutData.Equals(this, obj as LayoutData);
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns the hash code for this <see cref="LayoutData"/>.
            /// </summary>
            /// <returns>A 32-bit signed integer that is the hash code for this <see cref="LayoutData"/>.</returns>
            public override int GetHashCode()
            {
                // Hashes only the two enums. Objects that compare equal also share these fields,
                // so equal objects get equal hashes.
                return ButtonStyle.GetHashCode() + TextSize.GetHashCode();
            }

            /// <summary>
            /// Gets or sets the LCD intensity.
            /// </summary>
            public uint LCDIntensity { get; set; } = 82;

            /// <summary>
            /// Gets or sets the back color.
            /// </summary>
            public Color BackColor { get; set; } = Color.FromArgb(0xCB, 0x48, 0x48, 0x48);

            /// <summary>
            /// Gets or sets the button back color.
            /// </summary>
            public Color ButtonBackColor { get; set; } = Color.FromArgb(0xFF, 0xE6, 0xE6, 0xE6);

            /// <summary>
            /// Gets or sets the button pressed back color.
            /// </summary>
            public Color ButtonPressBackColor { get; set; } = Color.FromArgb(0xFF, 0x24, 0x8D, 0xCF);

            /// <summary>
            /// Gets or sets the white over back color.
            /// </summary>
            public Color ForeColor { get; set; } = Color.FromArgb(0xFF, 0xE6, 0xE6, 0xE6);

            /// <summary>
            /// Gets or sets the black over back color.
            /// </summary>
            public Color ButtonForeColor { get; set; } = Color.FromArgb(0xFF, 0, 0, 0);
        }
    }
}
