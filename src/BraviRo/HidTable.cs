/*
 * Converts between keyboard keys, USB HID keyboard usage codes and readable key names.
 * keyToHidCode turns a WPF Key into a one-byte usage code. strHidCode gives back the display name
 * for a code by using the code as the array index, and strModifier names each bit of a modifier
 * byte. strCodeSequnces reads a key buffer laid out as a modifier byte at index 1 and up to two
 * usage codes at indexes 2 and 3, and joins the matching names into one string such as
 * "L-Ctrl_L-Shift-A". Apart from the static tables there is no shared state, so the methods can be
 * called in any order.
 */
using System;
using System.Windows.Input;

namespace BraviRo
{
    /// <summary>
    /// Holds one name constant per HID usage code, plus the two lookup arrays and the two static
    /// methods that use them.
    /// </summary>
    class HidTable
    {
        // A-Z
        internal const string B04 = "A";
        internal const string B05 = "B";
        internal const string B06 = "C";
        internal const string B07 = "D";
        internal const string B08 = "E";
        internal const string B09 = "F";
        internal const string B0A = "G";
        internal const string B0B = "H";
        internal const string B0C = "I";
        internal const string B0D = "J";
        internal const string B0E = "K";
        internal const string B0F = "L";
        internal const string B10 = "M";
        internal const string B11 = "N";
        internal const string B12 = "O";
        internal const string B13 = "P";
        internal const string B14 = "Q";
        internal const string B15 = "R";
        internal const string B16 = "S";
        internal const string B17 = "T";
        internal const string B18 = "U";
        internal const string B19 = "V";
        internal const string B1A = "W";
        internal const string B1B = "X";
        internal const string B1C = "Y";
        internal const string B1D = "Z";

        // 0~9
        internal const string B1E = "1";
        internal const string B1F = "2";
        internal const string B20 = "3";
        internal const string B21 = "4";
        internal const string B22 = "5";
        internal const string B23 = "6";
        internal const string B24 = "7";
        internal const string B25 = "8";
        internal const string B26 = "9";
        internal const string B27 = "0";

        /// <summary>
        /// Codes 0x28 to 0x39 cover Enter, Esc, Backspace, Tab, Space, the punctuation keys and
        /// CapsLock. Punctuation names are the single character shown on the key.
        /// </summary>
        internal const string B28 = "Enter";
        internal const string B29 = "Esc";
        internal const string B2A = "Backspace";
        internal const string B2B = "Tab";
        internal const string B2C = "Space";
        internal const string B2D = "-";
        internal const string B2E = "=";
        internal const string B2F = "[";
        internal const string B30 = "]";
        internal const string B31 = "\\";
        /// <summary>
        /// keyToHidCode has no case for 0x32, so this name only appears when a key buffer already
        /// holds that code.
        /// </summary>
        internal const string B32 = "Europe 1";
        internal const string B33 = ";";
        internal const string B34 = "'";
        internal const string B35 = "`";
        internal const string B36 = ",";
        internal const string B37 = ".";
        internal const string B38 = "/";
        internal const string B39 = "CapsLock";
        
        
        internal const string B3A = "F1";
        internal const string B3B = "F2";
        internal const string B3C = "F3";
        internal const string B3D = "F4";
        internal const string B3E = "F5";
        internal const string B3F = "F6";
        internal const string B40 = "F7";
        internal const string B41 = "F8";
        internal const string B42 = "F9";
        internal const string B43 = "F10";
        internal const string B44 = "F11";
        internal const string B45 = "F12";
        
        
        internal const string B46 = "PrintScreen";
        internal const string B461 = "PrintScreen";
        internal const string B47 = "ScrollLock";
        internal const string B48 = "Break/Pause";
        internal const string B49 = "Insert";
        internal const string B4A = "Home";
        internal const string B4B = "PageUp";
        internal const string B4C = "Delete";
        internal const string B4D = "End";
        internal const string B4E = "PageDown";
        
        
        /// <summary>
        /// The arrow codes run Right, Left, Down, Up from 0x4F to 0x52, and keyToHidCode returns
        /// them in that order.
        /// </summary>
        internal const string B4F = "RIGHT";
        internal const string B50 = "LEFT";
        internal const string B51 = "DOWN";
        internal const string B52 = "UP";



        internal const string B53 = "NumLock";
        internal const string B54 = "KeyPad/";
        internal const string B55 = "KeyPad*";
        internal const string B56 = "KeyPad-";
        internal const string B57 = "KeyPad+";
        internal const string B58 = "KeyPad Enter";
        internal const string B59 = "KeyPad1";
        internal const string B5A = "KeyPad2";
        internal const string B5B = "KeyPad3";
        internal const string B5C = "KeyPad4";
        internal const string B5D = "KeyPad5";
        internal const string B5E = "KeyPad6";
        internal const string B5F = "KeyPad7";
        internal const string B60 = "KeyPad8";
        internal const string B61 = "KeyPad9";
        internal const string B62 = "KeyPad0";
        internal const string B63 = "KeyPad.";

        /// <summary>
        /// 0x64 and 0x66 have no case in keyToHidCode, while 0x65 ("App") is returned for Key.Apps.
        /// </summary>
        internal const string B64 = "Europe 2";
        internal const string B65 = "App";
        internal const string B66 = "Keyboard Power";
        internal const string B67 = "KeyPad=";
        
        
        /// <summary>
        /// F13 to F24 use 0x68 to 0x73. keyToHidCode only maps up to F20, so the F21 to F24 names
        /// are reached only from codes already in a buffer.
        /// </summary>
        internal const string B68 = "F13";
        internal const string B69 = "F14";
        internal const string B6A = "F15";
        internal const string B6B = "F16";
        internal const string B6C = "F17";
        internal const string B6D = "F18";
        internal const string B6E = "F19";
        internal const string B6F = "F20";
        internal const string B70 = "F21";
        internal const string B71 = "F22";
        internal const string B72 = "F23";
        internal const string B73 = "F24";
        
        
        internal const string B74 = "Keyboard Execute";
        internal const string B75 = "Keyboard Help";
        internal const string B76 = "Keyboard Menu";
        internal const string B77 = "Keyboard Select";
        internal const string B78 = "Keyboard Stop";
        internal const string B79 = "Keyboard Again";
        internal const string B7A = "Keyboard Undo";
        internal const string B7B = "Keyboard Cut";
        internal const string B7C = "Keyboard Copy";
        internal const string B7D = "Keyboard Paste";
        internal const string B7E = "Keyboard Find";
        internal const string B7F = "Keyboard Mute";
        internal const string B80 = "Keyboard VolumeUp";
        internal const string B81 = "Keyboard VolumeDown";
        
        internal const string B82 = "Keyboard Locking Caps Lock";
        internal const string B83 = "Keyboard Locking Num Lock";
        internal const string B84 = "Keyboard Locking Scroll Lock";
        
        
        internal const string B85 = "Keypad(Brazilian Keypad.)";
        internal const string B86 = "Keyboard Equal Sign";
        internal const string B87 = "Keyboard Int'l 1";
        internal const string B88 = "Keyboard Intl'2";
        internal const string B89 = "Keyboard Int'l 3";
        internal const string B8A = "Keyboard Int'l 4";
        internal const string B8B = "Keyboard Int'l 5";
        internal const string B8C = "Keyboard Int'l 6";
        internal const string B8D = "Keyboard Int'l 7";
        internal const string B8E = "Keyboard Int'l 8";
        internal const string B8F = "Keyboard Int'l 9";
        internal const string B90 = "Keyboard Lang 1";
        internal const string B91 = "Keyboard Lang 2";
        internal const string B92 = "Keyboard Lang 3";
        internal const string B93 = "Keyboard Lang 4";
        internal const string B94 = "Keyboard Lang 5";
        internal const string B95 = "Keyboard Lang 6";
        internal const string B96 = "Keyboard Lang 7";
        internal const string B97 = "Keyboard Lang 8";
        internal const string B98 = "Keyboard Lang 9";
        internal const string B99 = "Keyboard Alternate Erase";
        internal const string B9A = "Keyboard SysReq/Attention";
        internal const string B9B = "Keyboard Cancel";
        
        
        internal const string B9C = "Clear";
        internal const string B9D = "Keyboard Prior";
        internal const string B9E = "Keyboard Return";
        internal const string B9F = "Keyboard Separator";
        internal const string BA0 = "Keyboard Out";
        internal const string BA1 = "Keyboard Oper";
        internal const string BA2 = "Keyboard Clear/Again";
        internal const string BA3 = "Keyboard CrSel/Props";
        internal const string BA4 = "Keyboard ExSel";




        /// <summary>
        /// The modifier names follow the bit order of the modifier byte, bit 0 through bit 7, which
        /// is why strModifier lists BE0 to BE7 in this order.
        /// </summary>
        internal const string BE0 = "L-Ctrl";
        internal const string BE1 = "L-Shift";
        internal const string BE2 = "L-Alt";
        internal const string BE3 = "L-Win";
        internal const string BE4 = "R-Ctrl";
        internal const string BE5 = "R-Shift";
        internal const string BE6 = "R-Alt";
        internal const string BE7 = "R-Win";

        internal const string BE01 = "L-Ctrl";
        internal const string BE11 = "L-Shift";
        internal const string BE21 = "L-Alt";
        internal const string BE31 = "L-Win";
        internal const string BE41 = "R-Ctrl";
        internal const string BE51 = "R-Shift";
        internal const string BE61 = "R-Alt";
        internal const string BE71 = "R-Win";

        internal const string BFF1 = "Scroll Down";
        internal const string BFF2 = "Scroll Up";
        

        /// <summary>
        /// Index equals usage code. Indexes 0 to 3 are empty strings, and the last entry is BA4, so
        /// the length is 165 (0xA4 + 1). Inserting or removing an entry would shift every later
        /// name onto the wrong code, and strCodeSequnces relies on this length as its bound.
        /// </summary>
        public static string[] strHidCode =
        {
        "", "", "", "", 
        B04, B05, B06, B07, B08, B09,
        B0A, B0B, B0C, B0D, B0E, B0F,
        B10, B11, B12, B13, B14, B15,
        B16, B17, B18, B19, B1A, B1B,
        B1C, B1D, B1E, B1F, B20, B21,
        B22, B23, B24, B25, B26, B27,
        B28, B29, B2A, B2B, B2C, B2D,
        B2E,B2F, B30, B31, B32, B33,
        B34, B35, B36, B37, B38, B39,
        B3A, B3B, B3C, B3D, B3E, B3F,
        B40, B41, B42, B43, B44, B45,
        B46, B47, B48, B49, B4A, B4B,
        B4C, B4D, B4E, B4F, B50, B51,
        B52, B53, B54, B55, B56, B57,
        B58, B59, B5A, B5B, B5C, B5D,
        B5E, B5F, B60, B61, B62, B63,
        B64, B65, B66, B67, B68, B69,
        B6A, B6B, B6C, B6D, B6E, B6F,
        B70, B71, B72, B73, B74, B75,
        B76, B77, B78, B79, B7A, B7B,
        B7C, B7D, B7E, B7F, B80, B81,
        B82, B83, B84, B85, B86, B87,
        B88, B89, B8A, B8B, B8C, B8D,
        B8E, B8F, B90, B91, B92, B93,
        B94, B95, B96, B97, B98, B99,
        B9A, B9B, B9C, B9D, B9E, B9F,
        BA0, BA1, BA2, BA3, BA4

        };
        /// <summary>
        /// Index i names bit i of the modifier byte: 0x01 is L-Ctrl, 0x02 is L-Shift, and so on up
        /// to 0x80 for R-Win.
        /// </summary>
        public static string[] strModifier =
        {
        BE0, BE1, BE2, BE3, BE4, BE5, BE6, BE7
        };

        /// <summary>
        /// Returns the HID usage code for a WPF key, for example Key.A gives 0x04, and
        /// strHidCode[0x04] is "A". Keys with no case, including the Ctrl, Shift, Alt and Win keys,
        /// give 0.
        /// </summary>
        public static byte keyToHidCode(Key key)
        {
            switch(key)
            {
                case Key.A: return (byte)0x04;
                case Key.B: return (byte)0x05;
                case Key.C: return (byte)0x06;
                case Key.D: return (byte)0x07;
                case Key.E: return (byte)0x08;
                case Key.F: return (byte)0x09;
                case Key.G: return (byte)0x0a;
                case Key.H: return (byte)0x0b;
                case Key.I: return (byte)0x0C;
                case Key.J: return (byte)0x0d;
                case Key.K: return (byte)0x0e;
                case Key.L: return (byte)0x0f;
                case Key.M: return (byte)0x10;
                case Key.N: return (byte)0x11;
                case Key.O: return (byte)0x12;
                case Key.P: return (byte)0x13;
                case Key.Q: return (byte)0x14;
                case Key.R: return (byte)0x15;
                case Key.S: return (byte)0x16;
                case Key.T: return (byte)0x17;
                case Key.U: return (byte)0x18;
                case Key.V: return (byte)0x19;
                case Key.W: return (byte)0x1A;
                case Key.X: return (byte)0x1B;
                case Key.Y: return (byte)0x1C;
                case Key.Z: return (byte)0x1D;
                case Key.D1: return (byte)0x1e;
                case Key.D2: return (byte)0x1f;
                case Key.D3: return (byte)0x20;
                case Key.D4: return (byte)0x21;
                case Key.D5: return (byte)0x22;
                case Key.D6: return (byte)0x23;
                case Key.D7: return (byte)0x24;
                case Key.D8: return (byte)0x25;
                case Key.D9: return (byte)0x26;
                case Key.D0: return (byte)0x27;
                case Key.Return: return (byte)0x28;
                case Key.Escape: return (byte)0x29;
                case Key.Back: return (byte)0x2a;
                case Key.Tab: return (byte)0x2b;
                case Key.Space: return (byte)0x2c;
                case Key.Capital: return (byte)0x39;
                // NumPad0 maps to 0x62, after NumPad9 (0x61), because HID puts keypad 0 after
                // keypad 9 just as it does for the top-row digits.
                case Key.NumPad0: return (byte)0x62;
                case Key.NumPad1: return (byte)0x59;
                case Key.NumPad2: return (byte)0x5a;
                case Key.NumPad3: return (byte)0x5b;
                case Key.NumPad4: return (byte)0x5c;
                case Key.NumPad5: return (byte)0x5d;
                case Key.NumPad6: return (byte)0x5e;
                case Key.NumPad7: return (byte)0x5f;
                case Key.NumPad8: return (byte)0x60;
                case Key.NumPad9: return (byte)0x61;
                // The keypad operators are not in order: Divide is 0x54, Multiply 0x55, Subtract
                // 0x56 and Add 0x57.
                case Key.Multiply: return (byte)0x55;
                case Key.Add: return (byte)0x57;
                case Key.Subtract: return (byte)0x56;
                case Key.Decimal: return (byte)0x63;
                case Key.Divide: return (byte)0x54;
                case Key.F1: return (byte)0x3a;
                case Key.F2: return (byte)0x3b;
                case Key.F3: return (byte)0x3c;
                case Key.F4: return (byte)0x3d;
                case Key.F5: return (byte)0x3e;
                case Key.F6: return (byte)0x3f;
                case Key.F7: return (byte)0x40;
                case Key.F8: return (byte)0x41;
                case Key.F9: return (byte)0x42;
                case Key.F10: return (byte)0x43;
                case Key.F11: return (byte)0x44;
                case Key.F12: return (byte)0x45;
                case Key.F13: return (byte)0x68;
                case Key.F14: return (byte)0x69;
                case Key.F15: return (byte)0x6a;
                case Key.F16: return (byte)0x6b;
                case Key.F17: return (byte)0x6c;
                case Key.F18: return (byte)0x6d;
                case Key.F19: return (byte)0x6e;
                case Key.F20: return (byte)0x6f;
                // Key.Prior and Key.Next are WPF's Page Up and Page Down, so they return 0x4B and
                // 0x4E.
                case Key.Snapshot: return (byte)0x46;
                case Key.Scroll: return (byte)0x47;
                case Key.Pause: return (byte)0x48;
                case Key.Insert: return (byte)0x49;
                case Key.Home: return (byte)0x4a;
                case Key.Prior: return (byte)0x4b;
                case Key.Delete: return (byte)0x4c;
                case Key.End: return (byte)0x4d;
                case Key.Next: return (byte)0x4e;
                case Key.Right: return (byte)0x4f;
                case Key.Left: return (byte)0x50;
                case Key.Down: return (byte)0x51;
                case Key.Up: return (byte)0x52;
                case Key.NumLock: return (byte)0x53;
                case Key.Apps: return (byte)0x65;
                // The punctuation keys map by position, for example Key.OemMinus gives 0x2D ("-")
                // and Key.Oem3 gives 0x35 ("`").
                case Key.OemMinus: return (byte)0x2d;
                case Key.Oem3: return (byte)0x35;
                case Key.OemPlus: return (byte)0x2e;
                case Key.Oem5: return (byte)0x31;
                case Key.Oem4: return (byte)0x2f;
                case Key.Oem6: return (byte)0x30;
                case Key.Oem1: return (byte)0x33;
                case Key.Oem7: return (byte)0x34;
                case Key.OemComma: return (byte)0x36;
                case Key.OemPeriod: return (byte)0x37;
                case Key.Oem2: return (byte)0x38;
                // 0x9C is the highest code this method returns, and it is still below strHidCode's
                // length of 165, so every code returned here has a name.
                case Key.Clear: return (byte)0x9c;
                // A result of 0 also ends the key part of strCodeSequnces, so an unmapped key adds
                // no name there.
                default: return (byte)0;
            }
        }
        /// <summary>
        /// Builds a name such as "L-Ctrl_L-Shift-A" from a key buffer. The buffer must hold at
        /// least 4 bytes, because indexes 1 to 3 are read and byte 0 is never read. All zeros give
        /// an empty string.
        /// </summary>
        public static string strCodeSequnces(byte[] code)
        {
            string strHid = string.Empty;
            // This bit is tested against the modifier byte and moves one place left on each pass,
            // so on pass i it selects bit i, which strModifier[i] names.
            byte mask = 0x01;

            for (int i = 0; i < 8; ++i)
            {
                // Trace for code[1] = 0x03: pass 0 matches and the text becomes "L-Ctrl", pass 1
                // matches and it becomes "L-Ctrl_L-Shift", and the other six passes add nothing.
                if ((mask & code[1]) != 0 )
                {
                    // Modifier names are joined with "_". The first name gets no separator because
                    // the string is still empty.
                    if (!string.IsNullOrEmpty(strHid))
                        strHid += "_";

                    strHid += strModifier[i];
                }
                mask <<= 1;
            }

            // Only two key codes are read, at indexes 2 and 3.
            for (int i = 2; i < 4; ++i)
            {
                // Stops at the first zero or at any code of 165 or more (0xA5 to 0xFF), which has
                // no entry. If code[2] is 0, code[3] is not read at all.
                if (code[i] == 0 || code[i] >= strHidCode.Length)
                    break;

                // Keys are joined with "-", both after modifiers and between the two keys: code[1]
                // = 0, code[2] = 0x04 and code[3] = 0x05 give "A-B".
                if (!string.IsNullOrEmpty(strHid))
                    strHid += "-";

                // Codes 1 to 3 pass the check but select empty entries, so only the separator is
                // added for them.
                strHid += strHidCode[code[i]];
            }

            // The result is the modifier names, then the key names, in buffer order, with "_"
            // between modifiers and "-" before each key when text already precedes it.
            return strHid;
        }

    }
}
