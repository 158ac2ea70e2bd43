/*
 * Turns a localized string holding simple HTML into formatted WPF inlines. The HtmlText setter
 * walks the tags found by one regular expression and emits the text between them as Runs styled by
 * nesting counters. Line-break tags become LineBreaks, and LineSpacing adjusts the line height
 * separately.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Wrapping text of a localized string (HtmlText = string id) whose simple HTML markup
    /// (b, strong, i, em, u, br, p) becomes bold, italic, underlined text and line breaks.
    /// </summary>
    public class HtmlTextBox : TextBlock
    {
        /// <summary>
        /// Group 1 is the optional closing slash and group 2 the tag name; any attributes are
        /// matched and skipped.
        /// </summary>
        private static readonly Regex tagRegex_ = new Regex(@"<\s*(/?)\s*(\w+)[^>]*>");

        public HtmlTextBox()
        {
            this.TextWrapping = TextWrapping.Wrap;
        }

        public string HtmlText
        {
            set
            {
                string html = SytatiaPropertyManager.Instance.GetLocalString(value);
                this.Inlines.Clear();
                // Counters rather than flags let nested tags work: in <b>a<b>b</b>c</b> the text c
                // stays bold because the count falls to 1, not 0.
                int bold = 0, italic = 0, underline = 0;
                int pos = 0;
                foreach (Match tag in tagRegex_.Matches(html))
                {
                    AddRun(html.Substring(pos, tag.Index - pos), bold, italic, underline);
                    pos = tag.Index + tag.Length;
                    // An opening tag adds one and a closing tag removes one; unknown tags change
                    // nothing but still split the text into separate runs.
                    int step = tag.Groups[1].Value.Length > 0 ? -1 : 1;
                    switch (tag.Groups[2].Value.ToLowerInvariant())
                    {
                        case "b":
                        case "strong":
                            bold += step;
                            break;
                        case "i":
                        case "em":
                            italic += step;
                            break;
                        case "u":
                            underline += step;
                            break;
                        case "br":
                        case "p":
                            // Opening and closing forms both add a break once some content exists,
                            // so <p>a</p><p>b</p> yields a, two breaks, b and a trailing break.
                            if (this.Inlines.Count > 0)
                                this.Inlines.Add(new LineBreak());
                            break;
                    }
                }
                AddRun(html.Substring(pos), bold, italic, underline);
            }
        }

        private void AddRun(string text, int bold, int italic, int underline)
        {
            if (text.Length == 0)
                return;
            // Decoding happens after tag matching, so &lt;b&gt; in the source displays literally
            // as <b> instead of starting bold text.
            Run run = new Run(System.Net.WebUtility.HtmlDecode(text));
            if (bold > 0)
                run.FontWeight = FontWeights.Bold;
            if (italic > 0)
                run.FontStyle = FontStyles.Italic;
            if (underline > 0)
                run.TextDecorations = System.Windows.TextDecorations.Underline;
            this.Inlines.Add(run);
        }

        /// <summary>Extra space between lines (0 = the font's own line height).</summary>
        public double LineSpacing
        {
            set
            {
                // Example: at font size 12 a value of 4 gives 12 × 1.2 + 4 = 18.4. FontSize is
                // read only here, so a later font size change keeps the old height.
                if (value > 0)
                    this.LineHeight = this.FontSize * 1.2 + value;
                else
                    this.ClearValue(TextBlock.LineHeightProperty);
            }
        }
    }
}
