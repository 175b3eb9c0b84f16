namespace ProPresenter.DO.Media
{
    public class AudioMedia : MediaBase
    {
    }
}
