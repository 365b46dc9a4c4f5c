using System;

namespace BraviRo
{
    /// <summary>
    /// Lighting modes and the device memory addresses of the two LED zones (GM62 memory map).
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Value of a zone's method byte.
        /// </summary>
        public enum LED_METHOD_TYPE
        {
            PATTERN_DISABLE = 0,
            PATTERN_STATIC = 1,
            PATTERN_BREATH = 2,
            PATTERN_SWIFT = 3,
            PATTERN_FLOW = 4,
        }

        /// <summary>
        /// Value of the swift sub-method byte.
        /// </summary>
        public enum LED_SWIFT_TYPE
        {
            ONE_LED = 0,
        }

        /// <summary>
        /// Addresses in m_Memory (GM62.C_POS_*). LED1 is the DPI zone, given for DPI level 1;
        /// each further level lies 95 bytes on. LED2 is the logo.
        /// </summary>
        public enum LedAddrDefine
        {
            LED_Swift_Type = 159,
            LED2_Brightness = 161,
            LED2_On_Brightness = 161,
            LED2_On_Color_Blue = 162,
            LED2_Speed_Centisecond = 165,
            LED2_Breath_Colors = 171,
            LED2_Swift_Speed = 212,
            LED2_Swift_Colors = 214,
            LED1_Method_Select = 255,
            LED1_On_Brightness = 256,
            LED1_On_Color_Blue = 257,
            LED1_Speed_Centisecond = 260,
            LED1_Breath_Colors = 266,
            LED_Swift_Speed = 307,
            LED1_Swift_Colors = 309,
        }
    }
}
