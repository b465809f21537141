/*
 * Carries the clicked tile to DeviceSelected subscribers, exposing its PID and name through Node.
 */
using System;

namespace BriteZa.SmartUi
{
    public class DeviceSelectEventArgs : EventArgs
    {
        public DeviceSelectEventArgs(DeviceNode deviceNode)
        {
            this.Node = deviceNode;
        }

        public DeviceNode Node
        {
            get;
            private set;
        }
    }
}
