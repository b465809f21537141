/*
 * Fills a LayoutData from the element children of the navigator's current node, starting from
 * LayoutData's defaults. Each known child name sets one property, and unknown names are skipped.
 * Empty values, undefined enum names and unparsable text leave the previous value.
 */
using System;
using System.Windows.Media;
using System.Xml.XPath;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// Reads the <see cref="LayoutData"/> from an XML layout node.
        /// </summary>
        public class XmlLayoutNode
        {
            /// <summary>
            /// Holds the defaults until Read overwrites individual properties.
            /// </summary>
            public LayoutData Layout { get; private set; } = new LayoutData();

            /// <summary>
            /// Initializes a new instance of the <see cref="XmlLayoutNode"/> class with the given <see cref="XPathNavigator"/>.
            /// </summary>
            public XmlLayoutNode(XPathNavigator navigator)
            {
                if (navigator == null)
                {
                    throw new ArgumentNullException("navigator");
                }
                Read(navigator);
            }

            private void Read(XPathNavigator navigator)
            {
                // With no element children, every property keeps its default and the navigator
                // does not move.
                if (navigator.MoveToChild(XPathNodeType.Element))
                {
                    // Children are visited in document order, so a repeated name overwrites the
                    // value set earlier.
                    do
                    {
                        string localName = navigator.LocalName;

                        // Each child is parsed in its own try, so a bad value, such as an unknown
                        // colour or a negative intensity, skips only that property.
                        try
                        {
                            if (localName == "LCDIntensity")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    // Converts the text to the type of LCDIntensity, so it must be
                                    // a valid unsigned integer.
                                    Layout.LCDIntensity = (uint)navigator.ValueAs(Layout.LCDIntensity.GetType());
                                }
                            }
                            else if (localName == "ButtonStyle")
                            {
                                // Only exact, case-sensitive member names pass this check; any
                                // other text is ignored rather than parsed.
                                if (Enum.IsDefined(typeof(ButtonStyle), navigator.Value))
                                {
                                    Layout.ButtonStyle = (ButtonStyle)Enum.Parse(typeof(ButtonStyle), navigator.Value);
                                }
                            }
                            else if (localName == "TextSize")
                            {
                                if (Enum.IsDefined(typeof(TextSize), navigator.Value))
                                {
                                    Layout.TextSize = (TextSize)Enum.Parse(typeof(TextSize), navigator.Value);
                                }
                            }
                            else if (localName == "BackColor")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    // The converter accepts colour names or hex in #AARRGGBB or
                                    // #RRGGBB form.
                                    Layout.BackColor = (Color)ColorConverter.ConvertFromString(navigator.Value);
                                }
                            }
                            else if (localName == "ButtonBackColor")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    Layout.ButtonBackColor = (Color)ColorConverter.ConvertFromString(navigator.Value);
                                }
                            }
                            else if (localName == "ButtonPressBackColor")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    Layout.ButtonPressBackColor = (Color)ColorConverter.ConvertFromString(navigator.Value);
                                }
                            }
                            else if (localName == "ForeColor")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    Layout.ForeColor = (Color)ColorConverter.ConvertFromString(navigator.Value);
                                }
                            }
                            else if (localName == "ButtonForeColor")
                            {
                                if (navigator.Value.Length > 0)
                                {
                                    Layout.ButtonForeColor = (Color)ColorConverter.ConvertFromString(navigator.Value);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    } while (navigator.MoveToNext(XPathNodeType.Element));
                    // Returns the navigator to the node it started on, so the caller sees it where
                    // it was.
                    navigator.MoveToParent();
                }
            }
        }
    }
}
