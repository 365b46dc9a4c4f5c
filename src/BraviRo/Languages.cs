using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BraviRo
{
    /// <summary>
    /// Texts of the user interface in nine languages. Each language is one UTF-8 file
    /// Languages\&lt;code&gt;.txt beside the program, one "id TAB text" a line, "\n" standing for a
    /// new line and "#" starting a comment line. The chosen language is kept in
    /// Project.SettingsFolder + "Language.ini".
    /// </summary>
    public class Languages
    {
        // Language index order of Language_Selected: 0 CN, 1 DE, 2 EN, 3 ES, 4 JA, 5 KO, 6 PT, 7 RU, 8 TW.
        private static readonly string[] LanguageCodes = { "CN", "DE", "EN", "ES", "JA", "KO", "PT", "RU", "TW" };

        // Font of each language, one of the names selectingFontFamily knows.
        private static readonly string[] LanguageFonts =
        {
            "Microsoft YaHei UI", "MicroGrammaDMedExt", "MicroGrammaDMedExt", "MicroGrammaDMedExt", "Meiryo UI",
            "Arial Unicode MS", "MicroGrammaDMedExt", "Arial Unicode MS", "微軟正黑體"
        };

        // Titles are bold where the font of the language is a regular face.
        private static readonly bool[] LanguageBoldTitles = { true, false, false, false, true, true, false, true, false };

        private const int DefaultLanguageIndex = 2;
        private const string SettingFile = "Language.ini";

        /// <summary>
        /// Folder of the language files, beside the program.
        /// </summary>
        internal static string LanguageFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages") + Path.DirectorySeparatorChar;

        private int m_SelectedIndex = DefaultLanguageIndex;
        private Dictionary<int, string> m_Texts = new Dictionary<int, string>();

        /// <summary>
        /// Picks up the language chosen last time; English when none was kept.
        /// </summary>
        public Languages()
        {
            m_SelectedIndex = readSelectedIndex();
        }

        public bool isTilteNeedBold
        {
            get { return LanguageBoldTitles[m_SelectedIndex]; }
        }

        /// <summary>
        /// Text of a message id in the selected language; empty when the id has no text.
        /// </summary>
        public string getTranslatedMsg(int id)
        {
            string text;
            if (m_Texts.TryGetValue(id, out text))
                return text;
            return string.Empty;
        }

        public int getSelectedLanguageIndex()
        {
            return m_SelectedIndex;
        }

        /// <summary>
        /// Selects a language, reads its texts and keeps the choice for the next start.
        /// </summary>
        public void setSelectedLanguageIndex(int index)
        {
            m_SelectedIndex = index;
            readTexts(index);
            try
            {
                Directory.CreateDirectory(Project.SettingsFolder);
                File.WriteAllText(Project.SettingsFolder + SettingFile, LanguageCodes[index]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the texts of the selected language; false when its file cannot be read.
        /// </summary>
        public bool selectingLanguage()
        {
            return readTexts(m_SelectedIndex);
        }

        /// <summary>
        /// Falls back to English.
        /// </summary>
        public void loadDefaultLanguage()
        {
            m_SelectedIndex = DefaultLanguageIndex;
            readTexts(m_SelectedIndex);
        }

        public string getSelectedFont()
        {
            return LanguageFonts[m_SelectedIndex];
        }

        /// <summary>
        /// A font shipped in the program's Resources folder; the default family when it is not there.
        /// </summary>
        public static System.Windows.Media.FontFamily findFontFromResource(string fontName, string fileName)
        {
            try
            {
                Uri fontUri = new Uri("pack://application:,,,/Resources/" + fileName);
                using (System.Windows.Application.GetResourceStream(fontUri).Stream)
                {
                }
                return new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Resources/#" + fontName);
            }
            catch (Exception)
            {
                return System.Windows.SystemFonts.MessageFontFamily;
            }
        }

        /// <summary>
        /// A font file of the Windows fonts folder; the default family when it is not there.
        /// </summary>
        public static System.Windows.Media.FontFamily findFontFromPath(string fontName, string fileName)
        {
            string fontFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + Path.DirectorySeparatorChar;
            if (!File.Exists(fontFolder + fileName))
                return System.Windows.SystemFonts.MessageFontFamily;
            return new System.Windows.Media.FontFamily(new Uri(fontFolder), "./" + fileName + "#" + fontName);
        }

        private int readSelectedIndex()
        {
            try
            {
                string code = File.ReadAllText(Project.SettingsFolder + SettingFile).Trim();
                int index = Array.IndexOf(LanguageCodes, code);
                if (index >= 0)
                    return index;
            }
            catch (Exception)
            {
            }
            return DefaultLanguageIndex;
        }

        private bool readTexts(int index)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(LanguageFolder + LanguageCodes[index] + ".txt", Encoding.UTF8);
            }
            catch (Exception)
            {
                return false;
            }

            Dictionary<int, string> texts = new Dictionary<int, string>();
            foreach (string line in lines)
            {
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int tab = line.IndexOf('\t');
                int id;
                if (tab < 0 || !int.TryParse(line.Substring(0, tab), out id))
                    continue;
                texts[id] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
            m_Texts = texts;
            return true;
        }
    }
}
