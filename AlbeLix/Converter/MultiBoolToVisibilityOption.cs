namespace AlbeLix.Converter
{
    /// <summary>
    /// Parameter type of the multi-value bool to Visibility converters.
    /// </summary>
    public enum MultiBoolToVisibilityOption
    {
    }
}
