using System;

namespace BraviRo
{
    /// <summary>
    /// First byte of the function codes that carry parameters (GM62.C_CODE_*).
    /// </summary>
    public enum FuncBIOS
    {
        BIOS_Macro = 0x06,
        BIOS_HotKeys = 0x82,
    }

    /// <summary>
    /// First byte of the generic function codes that carry parameters (GM62.C_CODE_*).
    /// </summary>
    public enum FuncGeneric
    {
        GENERIC_GOTO_APP = 0x0F,
        GENERIC_SNIPER_DPI = 0x10,
    }

    /// <summary>
    /// Position of a function in GM62.FunctionTable (GM62.C_INDEX_*).
    /// </summary>
    public enum FuncIdx
    {
        BIOS_HotKeys = 8,
        GENERIC_SNIPER_DPI = 16,
        GENERIC_GOTO_APP = 26,
        BIOS_KeyMacro = 37,
    }
}
