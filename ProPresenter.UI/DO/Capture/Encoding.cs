namespace ProPresenter.DO.Capture
{
    /// <summary>The encodings an RTMP stream can use.</summary>
    public enum Encoding
    {
        /// <summary>
        /// Shares its name with System.Text.Encoding; files using both must qualify it.
        /// </summary>
        H264,
        H265
    }
}
