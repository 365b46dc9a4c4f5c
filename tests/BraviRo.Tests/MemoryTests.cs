/*
 * Tests Memory, the profile image. Memory holds an 896-byte device buffer (getBuffer) and a longer
 * Profile record that carries the same bytes from offset 16. The tests cover change tracking,
 * copying one profile into another, and saving and loading .pf files. Each test instance points
 * Project.ProfileFolder at its own new temporary folder, so saved files never mix. Dispose
 * restores that folder and deletes the temporary tree. The three default resources are the
 * defaults of modes 0, 1 and 2.
 */
using System;
using System.IO;
using BraviRo;
using Xunit;

namespace BraviRo.Tests
{
    public class MemoryTests : IDisposable
    {
        private readonly string m_Folder;
        /// <summary>
        /// Kept so that Dispose can put the static folder back for the tests that follow.
        /// </summary>
        private readonly string m_OldProfileFolder;

        public MemoryTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "BraviRoMemoryTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(m_Folder);
            m_OldProfileFolder = Project.ProfileFolder;
            // saveProfileToFile and loadProfileFromFile, called by name, resolve the file inside
            // this folder.
            Project.ProfileFolder = m_Folder;
        }

        public void Dispose()
        {
            Project.ProfileFolder = m_OldProfileFolder;
            // No existence check is needed, because the constructor always creates the folder.
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void DefaultProfilesReadBackAsValidSettings()
        {
            // The array is indexed by mode, so defaults[mode] matches the Mode set below.
            byte[][] defaults = { BraviRo.Properties.Resources.Default, BraviRo.Properties.Resources.Default2, BraviRo.Properties.Resources.Default3 };
            for (int mode = 0; mode < 3; mode++)
            {
                Memory m = new Memory();
                m.Mode = mode;
                Assert.True(m.loadProfile(defaults[mode]));

                // The report rate code must be one of 0, 1, 2, 4 or 8.
                Assert.Contains(m[GM62.C_POS_RPS], new byte[] { 0, 1, 2, 4, 8 });
                Assert.Equal(0x0F, m[GM62.C_POS_DPI_SETTINGS] & 0x0F);
                Assert.InRange(m[GM62.C_POS_DPI] & 0x0F, 0, 3);
                for (int level = 0; level < 4; level++)
                    Assert.InRange(m[GM62.C_POS_DPI1_X + level * 4] + m[GM62.C_POS_DPI1_X + level * 4 + 1] * 256, 2, 320);
                Assert.Equal(GM62.funcButtonL, m.buttonL);
                Assert.Equal(GM62.funcButtonR, m.buttonR);
                // Byte arrays do not compare by content with Equals, so a structural comparer
                // matches each code against the FunctionTable entries.
                foreach (byte[] code in new[] { m.buttonM, m.buttonX1, m.buttonX2, m.buttonB7, m.buttonB8, m.buttonDpi, m.scrollUp, m.scrollDown })
                    Assert.Contains(GM62.FunctionTable, f => System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(f, code));
                Assert.InRange(m[GM62.C_POS_MTHD_LOGO], 0, 4);
                Assert.Equal(7, m[0xAB]);
            }
            // Each mode lights its logo in its own colour.
            Assert.NotEqual(defaults[0][GM62.C_POS_R_LOGO], defaults[1][GM62.C_POS_R_LOGO]);
            Assert.NotEqual(defaults[1][GM62.C_POS_B_LOGO], defaults[2][GM62.C_POS_B_LOGO]);
        }

        [Fact]
        public void ChangedByteMarksModifiedAndReachesDeviceBuffer()
        {
            Memory m = new Memory();
            m.Buffer = BraviRo.Properties.Resources.Default;
            // After Buffer is set, DoubleBuffering takes the current bytes as the baseline, so
            // IsModified starts out false.
            m.DoubleBuffering();
            Assert.False(m.IsModified);
            Assert.Equal(BraviRo.Properties.Resources.Default, m.getBuffer);

            // Writing back the same value must not count as a change.
            m[GM62.C_POS_DPI] = m[GM62.C_POS_DPI];
            Assert.False(m.IsModified);

            m[GM62.C_POS_DPI] = 0x33;
            Assert.True(m.IsModified);
            Assert.Equal(0x33, m.getBuffer[GM62.C_POS_DPI]);
            // One write through the indexer reaches both getBuffer and Profile, the latter shifted
            // by 16.
            Assert.Equal(0x33, m.Profile[16 + GM62.C_POS_DPI]);
            Assert.Equal(896, m.getBuffer.Length);
        }

        [Fact]
        public void CopyTakesFunctionCodeAndWholeProfile()
        {
            Memory m = new Memory();
            m.loadProfile(BraviRo.Properties.Resources.Default);
            // Only the function code at the fourth button's position changes; buttonX2 keeps its
            // default.
            m.Copy(GM62.funcMacro, GM62.C_POS_BTN4_FUNC);
            Assert.Equal(GM62.funcMacro, m.buttonX1);
            Assert.Equal(GM62.funcButtonX2, m.buttonX2);

            m.Mode = 1;
            m.LinkProgram2 = "game.exe";
            Memory copy = new Memory();
            // After the copy, changes to m's mode, link name and button do not reach copy.
            copy.Copy(m);
            m.LinkProgram2 = null;
            m[GM62.C_POS_BTN4_FUNC] = 1;
            Assert.Equal(1, copy.Mode);
            Assert.Equal("game.exe", copy.LinkProgram2);
            Assert.Equal(GM62.funcMacro, copy.buttonX1);
        }

        [Fact]
        public void SavedProfileGivesBackNamesAndMode()
        {
            Memory m = new Memory();
            m.loadProfile(BraviRo.Properties.Resources.Default2);
            m.Picture = "Dragon";
            m.LinkProgram1 = @"C:\Games\a.exe";
            m.LinkProgram3 = "b.exe";
            m.setMacroGroup(3, "Group");
            m.setMacroName(3, "Reload");
            // The 200-character name reads back cut to 63 characters.
            m.setMacroName(11, new string('x', 200));
            // The mode string "1" gives Mode 1, whose ModeName is expected to be "Mode 2".
            Assert.True(m.saveProfileToFile("Saved", "1", null, null, null));

            Memory loaded = new Memory();
            Assert.True(loaded.loadProfileFromFile("Saved"));
            Assert.Equal("Saved", loaded.ProfileName);
            Assert.Equal(1, loaded.Mode);
            Assert.Equal("Mode 2", loaded.ModeName);
            Assert.Equal(m.getBuffer, loaded.getBuffer);
            Assert.Equal("Dragon", loaded.Picture);
            Assert.Equal(@"C:\Games\a.exe", loaded.LinkProgram1);
            Assert.Equal(string.Empty, loaded.LinkProgram2);
            Assert.Equal("b.exe", loaded.LinkProgram3);
            Assert.Equal("Group", loaded.getMacroGroup(3));
            Assert.Equal("Reload", loaded.getMacroName(3));
            Assert.Equal(new string('x', 63), loaded.getMacroName(11));
            // A name never set reads back as null, whereas a cleared name reads back as an empty
            // string.
            Assert.Null(loaded.getMacroName(12));

            // A null mode keeps the mode; clearing a name leaves the others.
            loaded.setMacroName(3, null);
            loaded.Mode = 3;
            loaded.saveProfileToFile("Saved", null, null, null, null);
            // The file is loaded into m by its full path, so m's earlier names and mode are
            // replaced by what was saved.
            Assert.True(m.loadProfileFromFullPath(m_Folder + "Saved.pf"));
            Assert.Equal(string.Empty, m.ModeName);
            Assert.Equal(string.Empty, m.getMacroName(3));
            Assert.Equal("Group", m.getMacroGroup(3));
        }

        [Fact]
        public void ProfileFileOfOtherVersionKeepsDeviceBytesOnlyAndForeignFileIsRefused()
        {
            Memory m = new Memory();
            m.loadProfile(BraviRo.Properties.Resources.Default);
            m.Picture = "Old";
            // The assertion below shows that byte 3 of the record reads 5 after a normal load; it
            // is set to 4 here.
            m.Profile[3] = 4;
            File.WriteAllBytes(m_Folder + "Old.pf", m.Profile);
            // The foreign file is 0x2010 zero bytes.
            File.WriteAllBytes(m_Folder + "Foreign.pf", new byte[0x2010]);

            Memory loaded = new Memory();
            Assert.True(loaded.loadProfileFromFile("Old"));
            // On loading, byte 3 is set back to 5 and the picture name is dropped, while the
            // device bytes are kept.
            Assert.Equal(5, loaded.Profile[3]);
            Assert.Equal(string.Empty, loaded.Picture);
            Assert.Equal(m.getBuffer, loaded.getBuffer);

            // A foreign file and a missing file both fail and leave the buffer from the earlier
            // load untouched.
            Assert.False(loaded.loadProfileFromFile("Foreign"));
            Assert.False(loaded.loadProfileFromFile("Missing"));
            Assert.Equal(m.getBuffer, loaded.getBuffer);
        }

        [Fact]
        public void LoadingDefaultEndsResetPendingForItsModeOnly()
        {
            Memory m = new Memory();
            // Bits 0, 1 and 2 are set; loading mode 1's defaults clears only bit 1 (value 2),
            // leaving 7 - 2 = 5.
            m.IsNeedResetDevice |= 7;
            m.Mode = 1;
            m.loadProfile(BraviRo.Properties.Resources.Default2);
            Assert.Equal(5, m.IsNeedResetDevice);
            // A 10-byte array, shorter than the 896-byte buffer, is refused.
            Assert.False(m.loadProfile(new byte[10]));
        }
    }
}
