/*
 * Event data that carries one DeviceNode, set only by the constructor and read-only to handlers.
 */
using System;
namespace _telraNo
{
    public class DeviceSelectEventArgs : EventArgs
    {
        public DeviceNode Node { get; private set; }

        public DeviceSelectEventArgs(DeviceNode deviceNode)
        {
            this.Node = deviceNode;
        }
    }
}
