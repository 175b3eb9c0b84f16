namespace ProPresenter.DO.Resi
{
    /// <summary>How far the upload of a stream's files has gone.</summary>
    public class UploadInfo
    {
        public int FilesPending { get; set; }

        public int FilesUploaded { get; set; }

        public double Progress => FilesPending + FilesUploaded == 0 ? 1 : (double)FilesUploaded / (FilesPending + FilesUploaded);
    }
}
