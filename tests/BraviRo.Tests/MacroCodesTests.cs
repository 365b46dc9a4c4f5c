/*
 * Tests how MacroCodes.getMacroItem turns one or two stored macro bytes into a MacroInstructSet
 * with a type, an action, a command name and the raw codes. Bit 0x80 selects Release instead of
 * Press, and the low seven bits pick the key. Codes keeps the bytes exactly as they were passed
 * in.
 */
using Xunit;

namespace BraviRo.Tests
{
    /// <summary>
    /// Decoding stored macro bytes into MacroInstructSet items.
    /// </summary>
    public class MacroCodesTests
    {
        [Fact]
        public void KeyCodes_DecodeAsPressAndRelease()
        {
            MacroInstructSet press = MacroCodes.getMacroItem(0x04);
            Assert.Equal("KBDICO", press.Type);
            Assert.Equal("Press", press.Action);
            Assert.Equal("A", press.Command);
            Assert.Equal(new byte[] { 0x04 }, press.Codes);

            // 0x04 | 0x80 = 0x84 is the same key A with the release bit set, so only Action and
            // the stored code change.
            MacroInstructSet release = MacroCodes.getMacroItem(0x04 | 0x80);
            Assert.Equal("Release", release.Action);
            Assert.Equal("A", release.Command);
            Assert.Equal(new byte[] { 0x84 }, release.Codes);
        }

        [Fact]
        public void ModifierCodes_NameTheModifier()
        {
            // 0x70 | 0x80 = 0xF0; the test expects the low bits 0x70 to name the first entry of
            // HidTable.strModifier.
            MacroInstructSet item = MacroCodes.getMacroItem(0x70 | 0x80);
            Assert.Equal("KBDICO", item.Type);
            Assert.Equal("Release", item.Action);
            Assert.Equal(HidTable.strModifier[0], item.Command);
            Assert.Equal(new byte[] { 0xF0 }, item.Codes);
        }

        [Fact]
        public void MappedKey_TakesTheKeyFromTheNextByte()
        {
            // For 0x6F the key comes from the second byte, here 0x9C, which is named "Clear"; both
            // bytes are kept in Codes.
            MacroInstructSet press = MacroCodes.getMacroItem(0x6F, 0x9C);
            Assert.Equal("Press", press.Action);
            Assert.Equal("Clear", press.Command);
            Assert.Equal(new byte[] { 0x6F, 0x9C }, press.Codes);

            // 0x6F | 0x80 = 0xEF releases the same mapped key, and the second byte 0x9C is kept
            // unchanged.
            MacroInstructSet release = MacroCodes.getMacroItem(0x6F | 0x80, 0x9C);
            Assert.Equal("Release", release.Action);
            Assert.Equal(new byte[] { 0xEF, 0x9C }, release.Codes);
        }

        [Fact]
        public void CodesInNoRange_GiveNull()
        {
            // 0x00 and 0x7D give no item, and neither do 0x81 (0x01 with the release bit) or 0xFF
            // (0x7F with the release bit).
            Assert.Null(MacroCodes.getMacroItem(0x00));
            Assert.Null(MacroCodes.getMacroItem(0x7D));
            Assert.Null(MacroCodes.getMacroItem(0x81));
            Assert.Null(MacroCodes.getMacroItem(0xFF));
        }
    }
}
