namespace AbDefault.Model.TipScreen
{
    /// <summary>
    /// Translation keys of the four features the tip screen presents.
    /// </summary>
    public class TipScreenParameter
    {
        public string Feature1Key { get; set; }
        public string Feature1DescriptionKey { get; set; }
        public string Feature2Key { get; set; }
        public string Feature2DescriptionKey { get; set; }
        public string Feature3Key { get; set; }
        public string Feature3DescriptionKey { get; set; }
        public string Feature4Key { get; set; }
        public string Feature4DescriptionKey { get; set; }
    }
}
