using Xunit;

namespace BraviRo.Tests
{
    /// <summary>
    /// LedColorSequnce writing its points into the profile memory and reading them back.
    /// </summary>
    public class LedColorTests
    {
        [Fact]
        public void DpiSequence_WritesAllThreeBlocksAndReadsBack()
        {
            Memory m = new Memory();
            // Palette, R G B per point index: point 0 and point 2.
            m[0x33C] = 0x11; m[0x33D] = 0x22; m[0x33E] = 0x33;
            m[0x342] = 0x44; m[0x343] = 0x55; m[0x344] = 0x66;
            m[0xFF] = 2;
            LedColorSequnce seq = new LedColorSequnce();
            seq.SetEnabled(0, true);
            seq.SetEnabled(2, true);

            Assert.True(seq.CopyTo(m, 0, false, "LED1COLOR_SEQ", false, 0x40));

            // Count, then enabled slots B R G, then the disabled points' indices.
            Assert.Equal(2, m[0x10A]);
            Assert.Equal(new byte[] { 0x33, 0x11, 0x22 }, new byte[] { m[0x10C], m[0x10D], m[0x10E] });
            Assert.Equal(new byte[] { 0x66, 0x44, 0x55 }, new byte[] { m[0x110], m[0x111], m[0x112] });
            Assert.Equal(1, m[0x10B + 2 * 4]);
            Assert.Equal(6, m[0x10B + 6 * 4]);
            // DPI 2 and 3 get the count, colours, brightness and method.
            Assert.Equal(2, m[0x169]);
            Assert.Equal(2, m[0x1C8]);
            Assert.Equal(0x33, m[0x10C + 0xBE]);
            Assert.Equal(0x40, m[0x10B + 0x5F]);
            Assert.Equal(2, m[0x15E]);

            LedColorSequnce back = new LedColorSequnce();
            Assert.True(back.Copy(m, 0, false));
            Assert.True(back.IsEnabled(0) && !back.IsEnabled(1) && back.IsEnabled(2));
            Assert.Equal(2, back.Count);

            m[0x10A] = 8;
            Assert.False(back.Copy(m, 0, false));
        }

        [Fact]
        public void LogoSequence_WritesBgrAndReadsBack()
        {
            Memory m = new Memory();
            // Logo breath palette, R G B for point 1.
            m[0x303] = 0x11; m[0x304] = 0x22; m[0x305] = 0x33;
            LedColorSequnce seq = new LedColorSequnce();
            seq.SetEnabled(1, true);

            Assert.True(seq.CopyTo(m, 4, false, "LED2COLOR_SEQ", true, 0x40));

            Assert.Equal(1, m[GM62.C_POS_LOGO_BREATH_POINTS]);
            Assert.Equal(0x33, m[GM62.C_POS_LOGO_BREATH_POINT1_B]);
            Assert.Equal(0x22, m[GM62.C_POS_LOGO_BREATH_POINT1_G]);
            Assert.Equal(0x11, m[GM62.C_POS_LOGO_BREATH_POINT1_R]);
            Assert.Equal(0, m[GM62.C_POS_LOGO_BREATH_POINTS + 1 + 4]);
            Assert.Equal(2, m[GM62.C_POS_LOGO_BREATH_POINTS + 1 + 8]);
            // The logo has no mirrored blocks: its brightness and flow leave the DPI lighting alone.
            Assert.Equal(0, m[0x10B]);
            Assert.Equal(0, m[0x110]);

            LedColorSequnce back = new LedColorSequnce();
            Assert.True(back.Copy(m, 4, false));
            Assert.True(!back.IsEnabled(0) && back.IsEnabled(1) && !back.IsEnabled(2));
            Assert.Equal(1, back.Count);
        }
    }
}
