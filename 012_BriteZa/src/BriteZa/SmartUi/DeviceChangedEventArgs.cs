/*
 * Carries the product identifier of a changed device to event handlers.
 */
using System;

namespace BriteZa.SmartUi
{
    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(string productId)
        {
            this.ProductId = productId;
        }

        public string ProductId { get; private set; }
    }
}
