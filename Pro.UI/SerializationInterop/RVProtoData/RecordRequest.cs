namespace Pro.SerializationInterop.RVProtoData
{
    /// <summary>What the native core needs to capture or stream a screen.</summary>
    public class RecordRequest
    {
        /// <summary>The stream's settings, serialized.</summary>
        public string Stream { get; set; }

        /// <summary>The folder for the Resi segments.</summary>
        public string WorkingDirectory { get; set; }

        public Types.Resi Resi { get; set; }

        public static class Types
        {
            public class Resi
            {
                public uint Gop { get; set; }

                public double SegmentSize { get; set; }

                public string DestinationGroupId { get; set; }

                public uint BufSize { get; set; }

                public uint MaxRate { get; set; }

                public uint MinRate { get; set; }

                public string EventName { get; set; }

                public string SocialDescription { get; set; }
            }
        }
    }
}
