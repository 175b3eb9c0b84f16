using System;

namespace ProPresenter.DO.Communication
{
    /// <summary>A device of the Devices tab, which can be connected.</summary>
    public interface IDevice
    {
        Guid ID { get; }

        string Name { get; }

        bool IsConnected { get; }

        void Connect();

        void Disconnect();
    }
}
