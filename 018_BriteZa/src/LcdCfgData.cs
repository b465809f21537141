using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// Device data indexed by product id.
        /// </summary>
        [Serializable]
        public class LcdCfgData : Dictionary<int, DeviceData>
        {
            public LcdCfgData()
            {
            }

            protected LcdCfgData(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// Gets the device data for the product id, or null if there is none.
            /// </summary>
            public new DeviceData this[int pid]
            {
                get
                {
                    DeviceData data;
                    TryGetValue(pid, out data);
                    return data;
                }
                set
                {
                    base[pid] = value;
                }
            }
        }
    }
}
