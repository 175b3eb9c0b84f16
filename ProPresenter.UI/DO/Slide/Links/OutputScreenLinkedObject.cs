/*
 * Links a shape's fill to what an output screen shows. The screen is held as an object but saved
 * only as its ID: JSON writes ScreenID, and on reading, the private constructor runs and the
 * ScreenID setter looks the ID up among the audience screen arrangements and then the stage screen
 * arrangements.
 */
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill that shows what an output screen shows.</summary>
    public class OutputScreenLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.OutputScreen;

        private ScreenArrangementBase _screen;

        [System.Text.Json.Serialization.JsonConstructor]
        private OutputScreenLinkedObject()
        {
        }

        public OutputScreenLinkedObject(ScreenArrangementBase screen)
        {
            _screen = screen;
        }

        /// <summary>The saved form of the screen: its ID among the output screens.</summary>
        [System.Text.Json.Serialization.JsonInclude]
        private System.Guid ScreenID
        {
            get => Screen?.ID ?? System.Guid.Empty;
            // An ID that matches no screen leaves Screen null, and a null Screen saves back as
            // Guid.Empty.
            set => _screen = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Concat<ScreenArrangementBase>(OutputVault.AudienceScreenArrangementCollection, OutputVault.StageScreenArrangementCollection), s => s.ID == value);
        }

        [System.Text.Json.Serialization.JsonIgnore]
        public ScreenArrangementBase Screen
        {
            get => _screen;
            set => Change(ref _screen, value, v => Screen = v);
        }

    }
}
