namespace WinPrivacyFixLibrary
{
    /// <summary>
    /// Result of reading or changing a tweak.
    /// </summary>
    public sealed class WPState
    {
        public enum StatusType
        {
            /// <summary>
            /// The tweak is not applied.
            /// </summary>
            todo,

            /// <summary>
            /// The tweak is applied.
            /// </summary>
            done,

            /// <summary>
            /// Nothing had to change.
            /// </summary>
            Unchanged,
            errored_optimizing,
            errored_gaining_access,

            On = done,
            DeActivated = done,
            Error = errored_optimizing
        }

        public StatusType status { get; }

        public WPState(StatusType status)
        {
            this.status = status;
        }
    }
}
