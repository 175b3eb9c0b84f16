namespace Pro.Registration
{
    /// <summary>The seats of a licence, sent back when its seat limit is reached.</summary>
    public class SeatInfo
    {
        public int AvailableSeats { get; set; }

        public int TotalSeats { get; set; }
    }
}
