/*
 * Wraps a slide destination in a new SlideTarget, its stored form.
 */
namespace ProPresenter.DO.Actions
{
    public static class SlideDestinationTypeExtensions
    {
        public static SlideTarget ToProtoSlideTarget(this SlideDestinationType destinationType) => new SlideTarget { Destination = destinationType };
    }
}
