using System;
using System.IO;
using System.Text;

namespace BraviRo
{
    /// <summary>
    /// One profile as kept in its .pf file: a 16-byte header ('a', 'm', the mode, the version),
    /// the device bytes from 16 on, and from 0x810 on the picture, the linked programs and the
    /// macro of each button. this[i] is device byte i, that is Profile[16 + i].
    /// </summary>
    public class Memory
    {
        internal const int C_SZ_PROFILE = 0x2010;
        internal const int C_SZ_DEVICE = 896;
        internal const int C_POS_DEVICE = 16;
        internal const int C_POS_MODE = 2;
        internal const int C_POS_VERSION = 3;
        internal const byte C_VERSION = 5;

        // Names kept after the device bytes, as UTF-16 strings ending with a zero character.
        internal const int C_POS_PICTURE = 0x810;
        internal const int C_POS_LINK1 = 0xA10;
        internal const int C_POS_LINK2 = 0xC10;
        internal const int C_POS_LINK3 = 0xE10;
        internal const int C_SZ_PATH = 0x200;
        /// <summary>
        /// Per button (index 0..11) the macro group, then the macro name, C_SZ_MACRO bytes each.
        /// </summary>
        internal const int C_POS_MACROS = 0x1010;
        internal const int C_SZ_MACRO = 0x80;
        internal const int C_NUM_BUTTONS = 12;

        /// <summary>
        /// Device bytes of the mode now in the mouse, as last read or written.
        /// </summary>
        public static byte[] ProfileTempData = null;
        // Device bytes of each mode, read once from the mouse.
        public static byte[] Profile1TempData = null;
        public static byte[] Profile2TempData = null;
        public static byte[] Profile3TempData = null;

        /// <summary>
        /// The whole .pf file image.
        /// </summary>
        public byte[] Profile;

        public Memory()
        {
            Profile = new byte[C_SZ_PROFILE];
            Profile[0] = 0x61;
            Profile[1] = 0x6D;
            Profile[C_POS_VERSION] = C_VERSION;
            Mode = 3;
            Buffer = new byte[C_SZ_DEVICE];
        }

        /// <summary>
        /// Device byte i. Writing another value marks the profile modified.
        /// </summary>
        public byte this[int index]
        {
            get { return Profile[C_POS_DEVICE + index]; }
            set
            {
                if (Profile[C_POS_DEVICE + index] != value)
                {
                    Profile[C_POS_DEVICE + index] = value;
                    IsModified = true;
                }
            }
        }

        /// <summary>
        /// Device bytes read from the mouse, taken into the profile by DoubleBuffering.
        /// </summary>
        public byte[] Buffer { get; set; }

        /// <summary>
        /// A copy of the profile's device bytes, to be written to the mouse.
        /// </summary>
        public byte[] getBuffer
        {
            get
            {
                byte[] data = new byte[C_SZ_DEVICE];
                Array.Copy(Profile, C_POS_DEVICE, data, 0, C_SZ_DEVICE);
                return data;
            }
        }

        /// <summary>
        /// Takes the bytes read from the mouse into the profile. They are what the mouse holds, so
        /// the profile is no longer modified, and the memory is ready for reports of the mouse.
        /// </summary>
        public void DoubleBuffering()
        {
            Array.Copy(Buffer, 0, Profile, C_POS_DEVICE, Math.Min(Buffer.Length, C_SZ_DEVICE));
            IsModified = false;
            IsActivated = true;
        }

        /// <summary>
        /// Device mode 0..2 the profile is in; 3 for none.
        /// </summary>
        public int Mode
        {
            get { return Profile[C_POS_MODE]; }
            set { Profile[C_POS_MODE] = (byte)value; }
        }

        /// <summary>
        /// "Mode 1".."Mode 3", empty for a profile in no mode.
        /// </summary>
        public string ModeName
        {
            get
            {
                if (Mode < 3)
                    return "Mode " + (Mode + 1).ToString();
                return string.Empty;
            }
        }

        public string ProfileName { get; set; }

        /// <summary>
        /// Name of the profile's picture in Project.ImageFolder, or its full path.
        /// </summary>
        public string Picture
        {
            get { return getString(C_POS_PICTURE, C_SZ_PATH); }
            set { setString(C_POS_PICTURE, C_SZ_PATH, value); }
        }

        // Programs that switch the mouse to this profile when they come to the front.
        public string LinkProgram1
        {
            get { return getString(C_POS_LINK1, C_SZ_PATH); }
            set { setString(C_POS_LINK1, C_SZ_PATH, value); }
        }

        public string LinkProgram2
        {
            get { return getString(C_POS_LINK2, C_SZ_PATH); }
            set { setString(C_POS_LINK2, C_SZ_PATH, value); }
        }

        public string LinkProgram3
        {
            get { return getString(C_POS_LINK3, C_SZ_PATH); }
            set { setString(C_POS_LINK3, C_SZ_PATH, value); }
        }

        public bool IsModified { get; set; }
        public bool IsActivated { get; set; }
        public bool IsNeedRefreshUI { get; set; }

        /// <summary>
        /// Bit n set: mode n is to be reset to its default profile.
        /// </summary>
        public int IsNeedResetDevice { get; set; }

        // Function code of each button, a copy of its 5-byte slot.
        public byte[] buttonL { get { return getFunction(GM62.C_POS_BTNL_FUNC); } }
        public byte[] buttonR { get { return getFunction(GM62.C_POS_BTNR_FUNC); } }
        public byte[] buttonM { get { return getFunction(GM62.C_POS_BTNM_FUNC); } }
        public byte[] buttonX1 { get { return getFunction(GM62.C_POS_BTN4_FUNC); } }
        public byte[] buttonX2 { get { return getFunction(GM62.C_POS_BTN5_FUNC); } }
        public byte[] buttonB7 { get { return getFunction(GM62.C_POS_BTN7_FUNC); } }
        public byte[] buttonB8 { get { return getFunction(GM62.C_POS_BTN8_FUNC); } }
        public byte[] buttonDpi { get { return getFunction(GM62.C_POS_BTNDPI_FUNC); } }
        public byte[] scrollUp { get { return getFunction(GM62.C_POS_BTNU_FUNC); } }
        public byte[] scrollDown { get { return getFunction(GM62.C_POS_BTND_FUNC); } }

        private byte[] getFunction(int offset)
        {
            byte[] code = new byte[5];
            for (int i = 0; i < code.Length; i++)
                code[i] = this[offset + i];
            return code;
        }

        /// <summary>
        /// Takes over the whole profile of source: device bytes, mode and names.
        /// </summary>
        public void Copy(Memory source)
        {
            Array.Copy(source.Profile, Profile, C_SZ_PROFILE);
            ProfileName = source.ProfileName;
            IsModified = true;
        }

        /// <summary>
        /// Writes a function code into the device bytes from offset on.
        /// </summary>
        public void Copy(byte[] data, int offset)
        {
            for (int i = 0; i < data.Length; i++)
                this[offset + i] = data[i];
        }

        /// <summary>
        /// Takes the device bytes of a default profile (Properties.Resources.Default..Default3);
        /// the names stay. A reset pending for the profile's mode is then done.
        /// </summary>
        public bool loadProfile(byte[] data)
        {
            if (data == null || data.Length < C_SZ_DEVICE)
                return false;
            for (int i = 0; i < C_SZ_DEVICE; i++)
                this[i] = data[i];
            if (Mode < 3)
                IsNeedResetDevice &= ~(1 << Mode);
            return true;
        }

        /// <summary>
        /// Loads the profile of that name from Project.ProfileFolder.
        /// </summary>
        public bool loadProfileFromFile(string name)
        {
            return loadProfileFromFullPath(Project.ProfileFolder + name + ".pf");
        }

        /// <summary>
        /// Loads a .pf file. As in MainWindow.copyProfile, a file must start with "am", and a
        /// file of another version keeps its device bytes but loses the names after them.
        /// </summary>
        public bool loadProfileFromFullPath(string path)
        {
            try
            {
                byte[] buffer = File.ReadAllBytes(path);
                if (buffer[0] != 0x61 || buffer[1] != 0x6D) return false; //"am" check header of file
                buffer.CopyTo(Profile, 0);
                if (buffer[C_POS_VERSION] != C_VERSION)
                {
                    Profile[C_POS_VERSION] = C_VERSION;
                    for (int i = C_POS_PICTURE; i < C_SZ_PROFILE; i++) Profile[i] = 0;
                }
                ProfileName = Path.GetFileNameWithoutExtension(path);
                IsModified = true;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the profile as Project.ProfileFolder + name + ".pf". A mode ("0".."3") given is
        /// kept in the profile; null keeps its mode. The last three arguments are not used.
        /// </summary>
        public bool saveProfileToFile(string name, string mode, string reserved1, string reserved2, string reserved3)
        {
            try
            {
                if (mode != null)
                    Mode = int.Parse(mode);
                File.WriteAllBytes(Project.ProfileFolder + name + ".pf", Profile);
                ProfileName = name;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public string getMacroName(int button)
        {
            if (button < 0 || button >= C_NUM_BUTTONS) return null;
            return getString(C_POS_MACROS + button * 2 * C_SZ_MACRO + C_SZ_MACRO, C_SZ_MACRO);
        }

        public string getMacroGroup(int button)
        {
            if (button < 0 || button >= C_NUM_BUTTONS) return null;
            return getString(C_POS_MACROS + button * 2 * C_SZ_MACRO, C_SZ_MACRO);
        }

        public void setMacroName(int button, string name)
        {
            if (button < 0 || button >= C_NUM_BUTTONS) return;
            setString(C_POS_MACROS + button * 2 * C_SZ_MACRO + C_SZ_MACRO, C_SZ_MACRO, name);
        }

        public void setMacroGroup(int button, string group)
        {
            if (button < 0 || button >= C_NUM_BUTTONS) return;
            setString(C_POS_MACROS + button * 2 * C_SZ_MACRO, C_SZ_MACRO, group);
        }

        private string getString(int pos, int size)
        {
            int length = 0;
            while (length < size && (Profile[pos + length] != 0 || Profile[pos + length + 1] != 0))
                length += 2;
            return Encoding.Unicode.GetString(Profile, pos, length);
        }

        /// <summary>
        /// Null clears the string; a longer one is cut to fit with its ending zero.
        /// </summary>
        private void setString(int pos, int size, string value)
        {
            Array.Clear(Profile, pos, size);
            if (String.IsNullOrEmpty(value)) return;
            byte[] bytes = Encoding.Unicode.GetBytes(value);
            Array.Copy(bytes, 0, Profile, pos, Math.Min(bytes.Length, size - 2));
        }
    }
}
