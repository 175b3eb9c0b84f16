namespace ProPresenter.DO.Media.Sample
{
    /// <summary>An entry of the sample content: a folder of playlists, a media playlist (its files), or a presentation (its file).</summary>
    public class SampleData
    {
        public string Name { get; set; }

        public SampleType Type { get; set; }

        public SampleData[] Children { get; set; } = new SampleData[0];

        /// <summary>The file names on the content server.</summary>
        public string[] Files { get; set; } = new string[0];
    }
}
