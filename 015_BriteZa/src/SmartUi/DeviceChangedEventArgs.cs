/*
 * Event data holding one product identifier string, set in the constructor and read-only to other
 * classes.
 */
namespace BriteZa.SmartUi
{
    using System;

    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(string productId)
        {
            ProductId = productId;
        }

        public string ProductId { get; private set; }
    }
}
