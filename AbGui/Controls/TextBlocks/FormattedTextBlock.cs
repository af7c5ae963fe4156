using System.Windows.Controls;

namespace AbGui.Controls.TextBlocks
{
    /// <summary>
    /// A TextBlock whose text TextBlockHelper can case-convert.
    /// </summary>
    public class FormattedTextBlock : TextBlock
    {
    }
}
