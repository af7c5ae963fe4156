/*
 * Case choices for displayed text: keep it as it is, make it all lower case or make it all upper
 * case.
 */
namespace AbGui.Controls.TextBlocks
{
    public enum TextCase
    {
        Original,
        AllLower,
        AllUpper
    }
}
