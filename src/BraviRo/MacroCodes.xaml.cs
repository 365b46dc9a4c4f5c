/*
 * Converts between macro steps shown in the editor (MacroInstructSet with icon type, action, time
 * text and command text) and the byte codes stored for them. getMacroItem decodes one stored code
 * and its parameter bytes by value range. The get*InData methods build a step from a live WPF key,
 * mouse button, wheel delta, pointer position or delay. In the byte format, bit 7 set on a single
 * byte means release. Keys use 0x04-0x6E or the 0x6F prefix plus a key byte, modifiers 0x70-0x77,
 * buttons 0x78-0x7C and the wheel 0x7E. Code 0x01 carries a 16-bit delay, and 0x80 or 0x83 carry
 * relative or absolute motion.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BraviRo
{
  static class MacroCodes
  {
    /// <summary>
    /// Release forms are the press code plus 128: keys 0x84-0xEE, prefix 0xEF, modifiers 0xF0-0xF7,
    /// buttons 0xF8-0xFC and wheel-up 0xFE. Motion codes 0x80 and 0x83 fall below 132, so they
    /// never match the release-key range. Any other code, such as 0, 2 or 0x7D, returns null. The
    /// caller must pass the bytes that follow the code as parm1-parm4.
    /// </summary>
    public static MacroInstructSet getMacroItem(byte code, byte parm1 = 0, byte parm2 = 0, byte parm3 = 0, byte parm4 = 0)
    {
      //keyboard
      if (code >= 4 && code <= 110)
        return codeToKey(code, false);
      if (code >= 132 && code <= (110 + 128))
        return codeToKey(code, true);

      //keyboard - modifier
      if (code >= 112 && code <= 119)
        return codeToModifier(code, false);
      if (code >= (112 + 128) && code <= (119 + 128))
        return codeToModifier(code, true);

      //keyboard - mapping key
      if (code == 0x6F)
        return codeToMapKey(parm1, false);
      if (code == (0x6F + 128))
        return codeToMapKey(parm1, true);

      //mouse button
      if (code >= 120 && code <= 124)
        return codeToButton(code, false);
      if (code >= (120 + 128) && code <= (124 + 128))
        return codeToButton(code, true);

      //mouse wheel
      if (code == 0x7E)
        return codeToWheel(code, false);
      if (code == (0x7E + 128))
        return codeToWheel(code, true);

      //delay
      if (code == 1)
        return codeToDelay(code, parm1, parm2);


      //mouse motion
      if (code == 0x80 || code == (0x80 + 3))
        return codeToMotion(code, parm1, parm2, parm3, parm4);

      return null;
    }

    /// <summary>
    /// The command comes from the HID name table after bit 7 is cleared, so 0x04 and its release
    /// form 0x84 name the same key.
    /// </summary>
    public static MacroInstructSet codeToKey(byte code, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = "KBDICO",
        Action = KeyInToAction(bUp),
        Time = string.Empty,
        Command = HidTable.strHidCode[code & 127],
        Codes = new byte[] { code }
      };
      return item;
    }
    /// <summary>
    /// Here code is the byte after the 0x6F prefix. Codes rebuilds the two-byte form with the
    /// release bit on the prefix. Key bytes outside 4-164 get an empty command instead of a table
    /// lookup.
    /// </summary>
    public static MacroInstructSet codeToMapKey(byte code, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = "KBDICO",
        Action = KeyInToAction(bUp),
        Time = string.Empty,
        Codes = bUp
        ? new byte[] { 0x6F + 128, code }
        : new byte[] { 0x6F, code }
      };
      if (code >= 4 && code <= 164)
        item.Command = HidTable.strHidCode[code];
      else
        item.Command = "";
      return item;
    }
    /// <summary>
    /// Masking with 7 turns both 0x70-0x77 and 0xF0-0xF7 into modifier index 0-7, the same order
    /// KeyInToCommand uses.
    /// </summary>
    public static MacroInstructSet codeToModifier(byte code, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = "KBDICO",
        Action = KeyInToAction(bUp),
        Time = string.Empty,
        Command = HidTable.strModifier[code & 7],
        Codes = new byte[] { code }
      };
      return item;
    }
    public static MacroInstructSet codeToButton(byte code, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = ButtonToType(),
        Action = ButtonToAction(bUp),
        Time = string.Empty,
        Command = CodeToCommand((byte)(code & 127)),
        Codes = new byte[] { code }
      };
      return item;
    }
    /// <summary>
    /// Direction is carried in bit 7: 0xFE (up) gives Release and 0x7E gives Press, which matches
    /// WheelToAction.
    /// </summary>
    public static MacroInstructSet codeToWheel(byte code, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = WheelToType(),
        Action = ButtonToAction(bUp),
        Time = string.Empty,
        Command = CodeToCommand((byte)(code & 127)),
        Codes = new byte[] { code }
      };
      return item;
    }
    /// <summary>
    /// Each axis is two little-endian bytes read as a signed 16-bit value, so 0xF6, 0xFF gives -10.
    /// Code 0x83 marks absolute coordinates.
    /// </summary>
    public static MacroInstructSet codeToMotion(byte code, byte parm1, byte parm2, byte parm3, byte parm4)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = MotionToType(),
        Action = string.Empty,
        Time = MotionToCommand(
            (short)((parm1 | (parm2 << 8)) & 0xFFFF),
            (short)((parm3 | (parm4 << 8)) & 0xFFFF),
            code == 0x83
            ),
        Command = string.Empty,
        Codes = new byte[] { code, parm1, parm2, parm3, parm4 }
      };
      return item;
    }
    /// <summary>
    /// The delay is little-endian milliseconds, so 0xF4, 0x01 gives 500. This reverses
    /// delayToMacroCode.
    /// </summary>
    public static MacroInstructSet codeToDelay(byte code, byte parm1, byte parm2)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = delayToType(),
        Action = string.Empty,
        Time = delayToCommand(parm1 + parm2 * 256),
        Command = "",
        Codes = new byte[] { code, parm1, parm2 }
      };
      return item;
    }

    /// <summary>
    /// Returns null for a key with no mapping, because KeyInToCommand then gives an empty string
    /// and KeyInToMacroCode gives null.
    /// </summary>
    public static MacroInstructSet getKeyInData(Key key, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = MacroCodes.KeyInToType(key),
        Action = MacroCodes.KeyInToAction(bUp),
        Time = string.Empty,
        Command = MacroCodes.KeyInToCommand(key),
        Codes = MacroCodes.KeyInToMacroCode(key, bUp)
      };
      if (string.IsNullOrEmpty(item.Command) || item.Codes == null)
        return null;
      return item;
    }
    /// <summary>
    /// Never returns null. An unsupported button yields code 0 and an empty command, which
    /// getMacroItem would not decode.
    /// </summary>
    public static MacroInstructSet getButtonInData(MouseButton btn, bool bUp)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = ButtonToType(),
        Action = ButtonToAction(bUp),
        Time = string.Empty,
        Command = MacroCodes.ButtonToCommand(btn),
        Codes = MacroCodes.ButtonToMacroCode(btn, bUp)
      };
      return item;
    }
    /// <summary>
    /// A zero delta yields code 0 with the Press action.
    /// </summary>
    public static MacroInstructSet getWheelInData(int delta)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = WheelToType(),
        Action = WheelToAction(delta),
        Time = string.Empty,
        Command = MacroCodes.WheelToCommand(),
        Codes = MacroCodes.WheelToMacroCode(delta)
      };
      return item;
    }
    /// <summary>
    /// Time and Codes both convert through Convert.ToInt16, so coordinates round to the nearest
    /// integer and values outside -32768..32767 throw OverflowException.
    /// </summary>
    public static MacroInstructSet getMotionInData(Point position, bool bAbs = false)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = MacroCodes.MotionToType(),
        Action = string.Empty,
        Time = MacroCodes.MotionToCommand(Convert.ToInt16(position.X), Convert.ToInt16(position.Y), bAbs),
        Command = string.Empty,
        Codes = MacroCodes.MotionToMacroCode(position, bAbs)
      };
      return item;
    }
    /// <summary>
    /// The time text keeps the full value, but only its low 16 bits reach the codes.
    /// </summary>
    public static MacroInstructSet getDelayData(int nDelay)
    {
      MacroInstructSet item = new MacroInstructSet()
      {
        Type = MacroCodes.delayToType(),
        Action = string.Empty,
        Time = MacroCodes.delayToCommand(nDelay),
        Command = "",
        Codes = MacroCodes.delayToMacroCode(nDelay)
      };
      return item;
    }

    /// <summary>
    /// Maps WPF keys to USB HID keyboard usage codes and encodes them with toMacroCode, or with
    /// toMacroModifierCode for modifiers; unlisted keys return null. Contiguous WPF ranges are
    /// shifted arithmetically, so Key.C (Key.A + 2) gives 0x06 and Key.F12 gives 0x45.
    /// </summary>
    public static byte[] KeyInToMacroCode(Key key, bool bUp)
    {
      if (key >= Key.A && key <= Key.Z)
        return toMacroCode((byte)(key - Key.A + 0x04), bUp);
      if (key == Key.D0)
        return toMacroCode((byte)0x27, bUp);
      if (key >= Key.D1 && key <= Key.D9)
        return toMacroCode((byte)(key - Key.D1 + 0x1E), bUp);
      if (key >= Key.F1 && key <= Key.F12)
        return toMacroCode((byte)(key - Key.F1 + 0x3A), bUp);

      if (key == Key.Return) return toMacroCode(0x28, bUp);
      if (key == Key.Escape) return toMacroCode(0x29, bUp);
      if (key == Key.Delete) return toMacroCode(0x4C, bUp);
      if (key == Key.Tab) return toMacroCode(0x2B, bUp);
      if (key == Key.Space) return toMacroCode(0x2C, bUp);
      if (key == Key.Subtract) return toMacroCode(0x2D, bUp);
      if (key == Key.Add) return toMacroCode(0x2E, bUp);
      if (key == Key.Divide) return toMacroCode(0x38, bUp);
      if (key == Key.Capital) return toMacroCode(0x39, bUp);
      if (key == Key.Multiply) return toMacroCode(0x55, bUp);
      if (key == Key.Snapshot) return toMacroCode(0x46, bUp);	// Print Screen - Snapshot
      if (key == Key.Scroll) return toMacroCode(0x47, bUp);
      if (key == Key.Pause) return toMacroCode(0x48, bUp);
      if (key == Key.Insert) return toMacroCode(0x49, bUp);
      if (key == Key.Home) return toMacroCode(0x4A, bUp);
      if (key == Key.Prior) return toMacroCode(0x4B, bUp); 		// Page Up - Prior
      if (key == Key.End) return toMacroCode(0x4D, bUp);
      if (key == Key.Next) return toMacroCode(0x4E, bUp);		// Page Down - Next
      if (key == Key.Right) return toMacroCode(0x4F, bUp);
      if (key == Key.Left) return toMacroCode(0x50, bUp);
      if (key == Key.Down) return toMacroCode(0x51, bUp);
      if (key == Key.Up) return toMacroCode(0x52, bUp);
      if (key == Key.NumLock) return toMacroCode(0x53, bUp);      

      // These codes follow strModifier order, which lets codeToModifier recover the index with
      // code & 7.
      if (key == Key.LeftCtrl) return toMacroModifierCode(0x70, bUp);
      if (key == Key.LeftShift) return toMacroModifierCode(0x71, bUp);
      if (key == Key.LeftAlt) return toMacroModifierCode(0x72, bUp);
      if (key == Key.LWin) return toMacroModifierCode(0x73, bUp);
      if (key == Key.RightCtrl) return toMacroModifierCode(0x74, bUp);
      if (key == Key.RightShift) return toMacroModifierCode(0x75, bUp);
      if (key == Key.RightAlt) return toMacroModifierCode(0x76, bUp);
      if (key == Key.RWin) return toMacroModifierCode(0x77, bUp);

      // NumPad1-9 map to 0x59-0x61 and NumPad0 follows at 0x62.
      if (key == Key.NumPad0)
        return toMacroCode(0x62, bUp);
      if (key >= Key.NumPad1 && key <= Key.NumPad9)
        return toMacroCode((byte)(key - Key.NumPad1 + 0x59), bUp);
      if (key == Key.OemMinus) return toMacroCode(0x2D, bUp);
      if (key == Key.Oem3) return toMacroCode(0x35, bUp);
      if (key == Key.OemPlus) return toMacroCode(0x2E, bUp);
      if (key == Key.Oem5) return toMacroCode(0x31, bUp);
      if (key == Key.Back) return toMacroCode(0x2A, bUp);
      if (key == Key.Oem4) return toMacroCode(0x2F, bUp);
      if (key == Key.Oem6) return toMacroCode(0x30, bUp);
      if (key == Key.Oem1) return toMacroCode(0x33, bUp);		// Semicolon
      if (key == Key.Oem7) return toMacroCode(0x34, bUp);
      if (key == Key.OemComma) return toMacroCode(0x36, bUp);
      if (key == Key.OemPeriod) return toMacroCode(0x37, bUp);
      if (key == Key.Oem2) return toMacroCode(0x38, bUp);
      if (key == Key.Apps) return toMacroCode(0x65, bUp);
      // 0x9C is above 0x6E, so Clear is stored in the two-byte prefixed form.
      if (key == Key.Clear) return toMacroCode(0x9C, bUp);

      return null;
    }
    /// <summary>
    /// Codes 0x04-0x6E fit in one byte, with bit 7 for release. Anything else becomes the 0x6F
    /// prefix plus the raw code, and release sets bit 7 on the prefix: a released 0x9C gives 0xEF,
    /// 0x9C.
    /// </summary>
    private static byte[] toMacroCode(byte keyCode, bool bUp)
    {
      if (keyCode >= 0x4 && keyCode <= 0x6E)
      {
        byte[] ret1 = new byte[1];
        ret1[0] = (byte)keyCode;
        if (bUp)
          ret1[0] |= 0x80;
        return ret1;
      }
      byte[] ret = new byte[2];
      ret[0] = (byte)(0x6F);
      if (bUp)
        ret[0] |= 0x80;
      ret[1] = (byte)keyCode;
      return ret;
    }
    /// <summary>
    /// Accepts 0x70-0x78 and sets bit 7 for release. Any other code yields a single zero byte,
    /// which getMacroItem decodes as null.
    /// </summary>
    private static byte[] toMacroModifierCode(byte keyCode, bool bUp)
    {
      if (keyCode >= 0x70 && keyCode <= 0x78)
      {
        byte[] ret = new byte[1];
        ret[0] = (byte)keyCode;
        if (bUp)
          ret[0] |= 0x80;
        return ret;
      }
      return new byte[1];
    }
    /// <summary>
    /// Must stay in step with KeyInToMacroCode: each key returns the table name at the code that
    /// method produces. Key.Clear returns a literal name instead. The empty string for unmapped
    /// keys is what getKeyInData checks for.
    /// </summary>
    public static string KeyInToCommand(Key key)
    {
      if (key >= Key.A && key <= Key.Z)
        return HidTable.strHidCode[(key - Key.A + 0x04)];
      if (key == Key.D0)
        return HidTable.strHidCode[(0x27)];
      if (key >= Key.D1 && key <= Key.D9)
        return HidTable.strHidCode[(key - Key.D1 + 0x1E)];
      if (key >= Key.F1 && key <= Key.F12)
        return HidTable.strHidCode[(key - Key.F1 + 0x3A)];

      if (key == Key.Return) return HidTable.strHidCode[(0x28)];
      if (key == Key.Escape) return HidTable.strHidCode[(0x29)];
      if (key == Key.Delete) return HidTable.strHidCode[(0x4C)];
      if (key == Key.Tab) return HidTable.strHidCode[(0x2B)];
      if (key == Key.Space) return HidTable.strHidCode[(0x2C)];
      if (key == Key.Subtract) return HidTable.strHidCode[(0x2D)];
      if (key == Key.Add) return HidTable.strHidCode[(0x2E)];
      if (key == Key.Divide) return HidTable.strHidCode[(0x38)];
      if (key == Key.Capital) return HidTable.strHidCode[(0x39)];
      if (key == Key.Multiply) return HidTable.strHidCode[(0x55)];
      if (key == Key.Snapshot) return HidTable.strHidCode[(0x46)];
      if (key == Key.Scroll) return HidTable.strHidCode[(0x47)];
      if (key == Key.Pause) return HidTable.strHidCode[(0x48)];
      if (key == Key.Insert) return HidTable.strHidCode[(0x49)];
      if (key == Key.Home) return HidTable.strHidCode[(0x4A)];
      if (key == Key.Prior) return HidTable.strHidCode[(0x4B)];
      if (key == Key.End) return HidTable.strHidCode[(0x4D)];
      if (key == Key.Next) return HidTable.strHidCode[(0x4E)];
      if (key == Key.Right) return HidTable.strHidCode[(0x4F)];
      if (key == Key.Left) return HidTable.strHidCode[(0x50)];
      if (key == Key.Down) return HidTable.strHidCode[(0x51)];
      if (key == Key.Up) return HidTable.strHidCode[(0x52)];
      if (key == Key.NumLock) return HidTable.strHidCode[(0x53)];

      if (key == Key.LeftCtrl) return HidTable.strModifier[0];
      if (key == Key.LeftShift) return HidTable.strModifier[1];
      if (key == Key.LeftAlt) return HidTable.strModifier[2];
      if (key == Key.LWin) return HidTable.strModifier[3];
      if (key == Key.RightCtrl) return HidTable.strModifier[4];
      if (key == Key.RightShift) return HidTable.strModifier[5];
      if (key == Key.RightAlt) return HidTable.strModifier[6];
      if (key == Key.RWin) return HidTable.strModifier[7];

      if (key == Key.NumPad0)
        return HidTable.strHidCode[(0x62)];
      if (key >= Key.NumPad1 && key <= Key.NumPad9)
        return HidTable.strHidCode[(key - Key.NumPad1 + 0x59)];
      if (key == Key.OemMinus) return HidTable.strHidCode[(0x2D)];
      if (key == Key.Oem3) return HidTable.strHidCode[(0x35)];
      if (key == Key.OemPlus) return HidTable.strHidCode[(0x2E)];
      if (key == Key.Oem5) return HidTable.strHidCode[(0x31)];
      if (key == Key.Back) return HidTable.strHidCode[(0x2A)];
      if (key == Key.Oem4) return HidTable.strHidCode[(0x2F)];
      if (key == Key.Oem6) return HidTable.strHidCode[(0x30)];
      if (key == Key.Oem1) return HidTable.strHidCode[(0x33)];
      if (key == Key.Oem7) return HidTable.strHidCode[(0x34)];
      if (key == Key.OemComma) return HidTable.strHidCode[(0x36)];
      if (key == Key.OemPeriod) return HidTable.strHidCode[(0x37)];
      if (key == Key.Oem2) return HidTable.strHidCode[(0x38)];
      if (key == Key.Apps) return HidTable.strHidCode[(0x65)];
      if (key == Key.Clear) return "Clear";

      return string.Empty;
    }
    public static string KeyInToType(Key key)
    {
      return "KBDICO";
    }
    /// <summary>
    /// Shared by key steps and getMacroItem's key decoders, so recorded and decoded steps show the
    /// same labels.
    /// </summary>
    public static string KeyInToAction(bool bUp)
    {
      if (bUp)
        return "Release";
      return "Press";
    }

    //delay
    public static byte[] delayToMacroCode(int nDelay)
    {
      return new byte[] { 0x01, (byte)(nDelay & 0xFF), (byte)((nDelay >> 8) & 0xFF) };
    }
    /// <summary>
    /// commandToDelay reads the number back out of this text.
    /// </summary>
    internal static string delayToCommand(int nDelay)
    {
      return Project.strDelayTime + string.Format(" {0}ms", nDelay);
    }
    /// <summary>
    /// Joins every digit anywhere in the string, not only the trailing number, then parses the
    /// result as a short. An empty result or a value above 32767 gives 0.
    /// </summary>
    internal static short commandToDelay(string strDelay)
    {
      System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9]");
      String digits = re.Replace(strDelay, "");
      short ret = 0;
      if (short.TryParse(digits, out ret))
        return ret;
      return 0;
    }
    private static string delayToType()
    {
      return "DELAYICO";
    }

    //mouse button
    public static byte[] ButtonToMacroCode(MouseButton button, bool bUp)
    {
      // Left through XButton2 map to 0x78-0x7C, with bit 7 set for release. Other buttons return 0
      // without the release bit.
      byte[] ret = new byte[1];
      switch (button)
      {
        case MouseButton.Left:
          ret[0] = 0x78;
          break;

        case MouseButton.Right:
          ret[0] = 0x79;
          break;

        case MouseButton.Middle:
          ret[0] = 0x7A;
          break;

        case MouseButton.XButton1:
          ret[0] = 0x7B;
          break;

        case MouseButton.XButton2:
          ret[0] = 0x7C;
          break;

        default:
          ret[0] = 0;
          return ret;
      }
      if (bUp)
        ret[0] |= 0x80;
      return ret;
    }
    public static string ButtonToType()
    {
      return "MSICO";
    }
    public static string ButtonToAction(bool bUp)
    {
      if (bUp)
        return "Release";
      return "Press";
    }
    /// <summary>
    /// These names must match CodeToCommand so a recorded button and a decoded one show the same
    /// text.
    /// </summary>
    public static string ButtonToCommand(MouseButton button)
    {
      switch (button)
      {
        case MouseButton.Left:
          return "L-Button";

        case MouseButton.Right:
          return "R-Button";

        case MouseButton.Middle:
          return "M-Button";

        case MouseButton.XButton1:
          return "Backward";

        case MouseButton.XButton2:
          return "Forward";

        default:
          return "";
      }
    }
    /// <summary>
    /// Expects a press code; codeToButton and codeToWheel clear bit 7 before calling. Unknown codes
    /// give an empty string.
    /// </summary>
    public static string CodeToCommand(byte code)
    {
      switch (code)
      {
        case 0x78:
          return "L-Button";

        case 0x79:
          return "R-Button";

        case 0x7A:
          return "M-Button";

        case 0x7B:
          return "Backward";

        case 0x7C:
          return "Forward";

        case 0x7E:
          return "Scroll";

        default:
          return "";
      }
    }

    //mouse wheel
    public static byte[] WheelToMacroCode(int delta)
    {
      // Only the sign of delta matters: up becomes 0xFE, down 0x7E, and zero gives 0, which
      // getMacroItem does not decode.
      byte[] ret = new byte[1];
      if (delta > 0)
        ret[0] = 0x7E + 0x80; //UP
      else if (delta < 0)
        ret[0] = 0x7E; //DOWN
      else
        ret[0] = 0;
      return ret;
    }
    /// <summary>
    /// Up reports Release and down reports Press, the same labels codeToWheel derives from bit 7.
    /// </summary>
    public static string WheelToAction(int delta)
    {
      if (delta > 0)
        return "Release";   //UP
      return "Press";	  //Down
    }
    public static string WheelToCommand()
    {
      return "Scroll";
    }
    public static string WheelToType()
    {
      return "MSICO";
    }

    //mouse motion
    public static byte[] MotionToMacroCode(Point delta, bool bAbs = false)
    {
      // Convert.ToInt16 rounds halves to even and throws OverflowException outside the 16-bit
      // range.
      int nx = Convert.ToInt16(delta.X);
      int ny = Convert.ToInt16(delta.Y);

      // Layout is code 0x80 (relative) or 0x83 (absolute), then X and Y as little-endian 16-bit
      // values, so X = -10 gives 0xF6, 0xFF.
      byte[] ret = new byte[5];
      ret[0] = (!bAbs ? (byte)0x80 : (byte)0x83);

      ret[1] = (byte)(nx & 0xFF);
      ret[2] = (byte)((nx >> 8) & 0xFF);

      ret[3] = (byte)(ny & 0xFF);
      ret[4] = (byte)((ny >> 8) & 0xFF);

      return ret;
    }
    public static string MotionToType()
    {
      return "MVICO";
    }
    /// <summary>
    /// Both getMotionInData and codeToMotion build their time text here, so recorded and decoded
    /// motion read the same.
    /// </summary>
    static string MotionToCommand(short x, short y, bool bAbs = false)
    {
      if (bAbs)
        return string.Format("Absolute X:{0} Y:{1}", x, y);
      return string.Format("Relative X:{0} Y:{1}", x, y);
    }
  }
}
