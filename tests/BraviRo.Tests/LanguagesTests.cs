/*
 * Tests how Languages looks up translated texts and how it keeps the chosen language. Each test
 * instance points Project.SettingsFolder at its own temporary folder, so no stored choice exists
 * when a test starts. Dispose restores both static folders and deletes that temporary tree. The
 * tests expect index 2 to give the English texts, 1 the German ones and 7 the Russian ones, with
 * message 45 being the exit text.
 */
using System;
using System.IO;
using Xunit;

namespace BraviRo.Tests
{
    /// <summary>
    /// Texts of the language files and the choice of language kept in the settings folder.
    /// </summary>
    public class LanguagesTests : IDisposable
    {
        /// <summary>
        /// Both static folders are saved before any test changes them, so Dispose can restore them;
        /// otherwise later tests in the process would keep using the temporary folders.
        /// </summary>
        private readonly string m_OldSettingsFolder = Project.SettingsFolder;
        private readonly string m_OldLanguageFolder = Languages.LanguageFolder;
        /// <summary>
        /// The GUID keeps each test instance's folder apart, and the trailing separator is needed
        /// because names are joined onto this path by plain concatenation.
        /// </summary>
        private readonly string m_Temp = Path.Combine(Path.GetTempPath(), "LanguagesTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public LanguagesTests()
        {
            // Only the settings folder moves here; the language folder still points at the real
            // language files unless a test changes it.
            Project.SettingsFolder = m_Temp + "Settings" + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            Project.SettingsFolder = m_OldSettingsFolder;
            Languages.LanguageFolder = m_OldLanguageFolder;
            // The test may never have created the folder, and Directory.Delete would throw on a
            // missing path.
            if (Directory.Exists(m_Temp))
                Directory.Delete(m_Temp, true);
        }

        [Fact]
        public void SameId_ReadsEachLanguagesOwnText()
        {
            Languages language = new Languages();
            language.setSelectedLanguageIndex(2);
            Assert.Equal("Exit", language.getTranslatedMsg(45));
            Assert.Equal("No mouse is connected.\nPlease connect the mouse.", language.getTranslatedMsg(41));
            // The English texts of ids 0 to 299 are the reference; an empty English text marks an
            // id that no language is required to fill.
            string[] english = new string[300];
            for (int id = 0; id < english.Length; ++id)
                english[id] = language.getTranslatedMsg(id);

            language.setSelectedLanguageIndex(1);
            Assert.Equal("Beenden", language.getTranslatedMsg(45));

            // Every language has a text of its own for every id that English has.
            for (int index = 0; index < 9; ++index)
            {
                language.setSelectedLanguageIndex(index);
                for (int id = 0; id < english.Length; ++id)
                    Assert.True(english[id].Length == 0 || language.getTranslatedMsg(id).Length > 0, "language " + index + " id " + id);
            }
        }

        [Fact]
        public void ChosenLanguage_IsKeptForTheNextStart()
        {
            // The settings folder is fresh, so nothing is stored yet and a new instance starts at
            // index 2.
            Assert.Equal(2, new Languages().getSelectedLanguageIndex());

            // One instance writes the choice and another reads it, so the choice has to pass
            // through the settings folder rather than through instance state.
            new Languages().setSelectedLanguageIndex(7);

            Languages language = new Languages();
            Assert.Equal(7, language.getSelectedLanguageIndex());
            Assert.True(language.selectingLanguage());
            Assert.Equal("Выход", language.getTranslatedMsg(45));
        }

        [Fact]
        public void UnreadableLanguageFile_FailsAndFallsBackToEnglish()
        {
            // German is stored as the choice, then LanguageFolder is pointed at a copy that holds
            // only EN.txt, so the German file cannot be found.
            new Languages().setSelectedLanguageIndex(1);
            Directory.CreateDirectory(m_Temp + "Languages");
            File.Copy(Languages.LanguageFolder + "EN.txt", m_Temp + "Languages" + Path.DirectorySeparatorChar + "EN.txt");
            Languages.LanguageFolder = m_Temp + "Languages" + Path.DirectorySeparatorChar;

            Languages language = new Languages();
            // The stored choice fails to load; loadDefaultLanguage is then expected to switch both
            // the index and the texts to English.
            Assert.False(language.selectingLanguage());
            language.loadDefaultLanguage();
            Assert.Equal(2, language.getSelectedLanguageIndex());
            Assert.Equal("Exit", language.getTranslatedMsg(45));
        }
    }
}
