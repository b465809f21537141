using System;

namespace BriteZa
{
    namespace Lcd
    {
        /// <summary>
        /// Provides the new configuration data when the LCD configuration changed.
        /// </summary>
        public class LcdCfgChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the newly read data, the same instance now held by LcdCfg.LcdCfgData.
            /// </summary>
            public LcdCfgChangedEventArgs(LcdCfgData lcdCfgData)
            {
                this.LcdCfgData = lcdCfgData;
            }

            public LcdCfgData LcdCfgData { get; private set; }
        }
    }
}
