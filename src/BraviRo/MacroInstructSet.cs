using System;

namespace BraviRo
{
    /// <summary>
    /// One macro step as MacroCodes decodes or records it: the icon type, the press or release
    /// action, the delay or motion text, the key or button name and the macro bytes.
    /// </summary>
    public class MacroInstructSet
    {
        public string Type { get; set; }
        public string Action { get; set; }
        public string Time { get; set; }
        public string Command { get; set; }
        public byte[] Codes { get; set; }
    }
}
