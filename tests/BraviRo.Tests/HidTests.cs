using System.Collections;
using MainPage;
using Xunit;

namespace BraviRo.Tests
{
    /// <summary>
    /// MainPage's HID code on the mouse stand-in (stubs/mouse), which keeps one memory for the
    /// process: tests that use the mouse share the "Mouse" collection so they do not run at once.
    /// </summary>
    [Collection("Mouse")]
    public class HidTests
    {
        private static string MousePath()
        {
            ArrayList[] list = HIDFunction.ListForHidDevice();
            return list[1][0].ToString();
        }

        [Fact]
        public void MouseIsListed()
        {
            ArrayList[] list = HIDFunction.ListForHidDevice();

            // The pointer collection of the mouse is in [0] only; [1] is the one taking the reports.
            Assert.Equal(2, list[0].Count);
            string path = Assert.Single(list[1]).ToString();
            Assert.Contains("vid_12cf&pid_0407", path);
            Assert.NotEqual(Define.BasicMouse, Functions.GetPName());
        }

        [Fact]
        public void WrittenProfileReadsBack()
        {
            string path = MousePath();
            byte[] device = null;
            Assert.Equal(1, Functions.ReadProfile(path, 1, ref device));

            byte[] ui = (byte[])device.Clone();
            ui[0] ^= 0x5A;
            ui[400] ^= 0xFF;
            ui[895] ^= 0x01;
            Assert.True(Functions.WriteProfileData(path, 1, ui, ref device, true));
            Assert.False(Functions.WriteProfileData(path, 1, ui, ref device, true));

            byte[] back = null;
            Assert.Equal(1, Functions.ReadProfile(path, 1, ref back));
            Assert.Equal(ui, back);
        }

        [Fact]
        public void CurrentProfileReadsBackAndOutOfRangeBecomesZero()
        {
            string path = MousePath();
            Assert.True(Functions.setCurrentProfile(path, 2));
            Assert.Equal(2, Functions.getCurrentProfile(path));
            Assert.True(Functions.setCurrentProfile(path, 1));
            Assert.Equal(1, Functions.getCurrentProfile(path));

            // A value of 3 or more is reset on the device to profile 0.
            Functions.SetFeature(new byte[] { 0x0C, 0xDE, 0x0E, 0x00, 0x37, 0x00 }, path, 0x805);
            Assert.Equal(0, Functions.getCurrentProfile(path));
            Assert.Equal(0x30, ReadByte(path, 0x0E));
        }

        [Fact]
        public void FirstReadOfBlankMemoryWritesDefaultsOnce()
        {
            string path = MousePath();
            byte[] defaults = BraviRo.Properties.Resources.Default;
            Functions.SetFeature(new byte[] { 0x0C, 0xDE, 0xEC, 0x00, 0xFF, 0x00 }, path, 0x805);

            byte[] buffer = null;
            Assert.Equal(1, Functions.ReadProfile(path, 0, ref buffer));
            for (int i = 768; i < 896; i++)
            {
                Assert.Equal(defaults[i], buffer[i]);
                Assert.Equal(defaults[i], ReadByte(path, 5120 + i));
                Assert.Equal(defaults[i], ReadByte(path, 6144 + i));
            }
            Assert.Equal(1, ReadByte(path, 0xEC));

            // Initialised now: a changed macro byte is not overwritten by the next read.
            Functions.SetFeature(new byte[] { 0x0C, 0xDE, 0x00, 0x13, (byte)(defaults[768] ^ 0xFF), 0x00 }, path, 0x805);
            Assert.Equal(1, Functions.ReadProfile(path, 0, ref buffer));
            Assert.Equal(defaults[768] ^ 0xFF, buffer[768]);
        }

        [Fact]
        public void MacroCarriesChecksum()
        {
            string path = MousePath();
            // Bytes summing to 0x110: the checksum is 0xF0. The stand-in takes a macro only when
            // its bytes and the checksum sum to zero.
            byte[] macro = new byte[0x800];
            macro[3] = 0x30;
            macro[0x7FF] = 0xE0;
            Assert.True(Functions.commandToWriteMacroData(path, path, 3, macro));
            Assert.True(Functions.commandToWriteMacroData(path, path, 4, new byte[0x800]));
        }

        [Fact]
        public void EmptyPathReturnsWithoutIO()
        {
            Assert.False(Functions.SetFeature(new byte[] { 0x0C, 0xC4, 0x07, 0x01, 0x00, 0x00 }, "", 0x805));
            byte[] failed = Functions.GetFeature(0x0C, "", 0x805);
            Assert.Equal(0x805, failed.Length);
            Assert.Equal(0xFF, failed[0]);
            Assert.Equal(0, Functions.getCurrentProfile(""));
            Assert.Equal(new byte[0x404], Functions.HIDSetFeature(new byte[] { 0x0C, 0xC4, 0x08, 0x00, 0x00 }, "", "", 0x404, 0x0C, 1, 0x404, 5));

            byte[] buffer = null;
            Assert.Equal(0, Functions.ReadProfile("", 0, ref buffer));
        }

        private static byte ReadByte(string path, int address)
        {
            return Functions.HIDSetFeature(new byte[] { 0x0C, 0xDF, (byte)(address % 256), (byte)(address / 256), 0x00, 0x00 }, path, path, 0x805, 0x0C, 1, 0x805, 1)[4];
        }
    }
}
