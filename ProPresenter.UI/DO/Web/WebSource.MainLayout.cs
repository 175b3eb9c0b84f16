/*
 * Help addresses opened from the main layout: the user manual and the page for submitting a
 * support ticket.
 */
namespace ProPresenter.DO.Web
{
    public static partial class WebSource
    {
        public const string UserManual = "https://renewedvision.com/propresenter/manual/";

        public const string SubmitTicket = "https://renewedvision.com/support/submit-a-ticket/";
    }
}
