namespace ProPresenter.DO.Media.Sample
{
    /// <summary>What the content server offers as sample content (its sample.json).</summary>
    public class SampleContents
    {
        public SampleData[] PresentationData { get; set; } = new SampleData[0];

        public SampleData[] MediaData { get; set; } = new SampleData[0];
    }
}
