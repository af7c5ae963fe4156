namespace AbLanguage.Model
{
    /// <summary>
    /// A language on offer: its code, which names its file, and its name in that language.
    /// </summary>
    public sealed class LanguageMeta
    {
        public string Code { get; }

        public string DisplayName { get; }

        public LanguageMeta(string code, string displayName)
        {
            Code = code;
            DisplayName = displayName;
        }
    }
}
