/*
 * Tests that ButtonSettings' static properties read defaults when nothing is saved, write set
 * values under [General] in ButtonSettings.ini, and parse hand-edited files. All tests share that
 * one file, so the constructor clears it before each.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Button_Tray_Utility.Tests
{
    public class ButtonSettingsTests
    {
        // Where ButtonSettings keeps its file: the parent of this process's CommonAppDataPath.
        static readonly string IniFile = Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "ButtonSettings.ini");

        /// <summary>
        /// xUnit creates a new instance per test, so this runs before every test; File.Delete does
        /// not throw when the file is missing.
        /// </summary>
        public ButtonSettingsTests()
        {
            File.Delete(IniFile);
        }

        [Fact]
        public void NeverSavedSettingsReadAsTheirDefaults()
        {
            Assert.False(ButtonSettings.UseJoystick);
            Assert.Equal(0u, ButtonSettings.JoyDevId);
            Assert.Equal(200, ButtonSettings.JoyPressInterval);
            Assert.Equal("", ButtonSettings.ShortPressKeys);
            Assert.Equal("", ButtonSettings.ShortPressKeysAlt);
            Assert.Equal("", ButtonSettings.LongPressKeys);
            Assert.False(ButtonSettings.VixWinMode);
            Assert.Equal(1000, ButtonSettings.VixWinGraphDelay);
            Assert.Equal(200, ButtonSettings.VixWinButtonDelay);
        }

        [Fact]
        public void FlagsAndNumbersAreWrittenToTheFileAndReadBack()
        {
            ButtonSettings.UseJoystick = true;
            ButtonSettings.JoyDevId = 3000000000u;
            ButtonSettings.JoyPressInterval = 350;
            ButtonSettings.VixWinMode = true;
            ButtonSettings.VixWinGraphDelay = 1500;
            ButtonSettings.VixWinButtonDelay = 0;

            Assert.True(ButtonSettings.UseJoystick);
            Assert.Equal(3000000000u, ButtonSettings.JoyDevId);
            Assert.Equal(350, ButtonSettings.JoyPressInterval);
            Assert.True(ButtonSettings.VixWinMode);
            Assert.Equal(1500, ButtonSettings.VixWinGraphDelay);
            Assert.Equal(0, ButtonSettings.VixWinButtonDelay);
            // Only the keys set here appear, in the order set; the uint 3000000000 is stored as
            // signed 32-bit, 3000000000 − 4294967296 = −1294967296.
            Assert.Equal(new[] { "[General]", "UseJoystick=True", "JoyDevId=-1294967296", "JoyPressInterval=350",
                "VixWinMode=True", "VixWinGraphDelay=1500", "VixWinButtonDelay=0" }, File.ReadAllLines(IniFile));
        }

        [Fact]
        public void KeyStringsComeBackExactlyAsSet()
        {
            ButtonSettings.ShortPressKeys = " ^c v ";
            ButtonSettings.ShortPressKeysAlt = "[x]";
            ButtonSettings.LongPressKeys = "";

            Assert.Equal(" ^c v ", ButtonSettings.ShortPressKeys);
            Assert.Equal("[x]", ButtonSettings.ShortPressKeysAlt);
            Assert.Equal("", ButtonSettings.LongPressKeys);

            // Past 255 characters the read is cut, and with it the closing bracket.
            ButtonSettings.LongPressKeys = new string('k', 300);
            Assert.Equal(new string('k', 254), ButtonSettings.LongPressKeys);
        }

        [Fact]
        public void HandEditedValuesAreReadAsTheClassParsesThem()
        {
            // Only [General] counts, matched regardless of case, so the bad value under [Other] is
            // ignored; keys match despite case and spaces, and the value loses its outer spaces,
            // quotes and brackets.
            File.WriteAllText(IniFile, "[Other]\r\nJoyPressInterval=abc\r\n[general]\r\n joydevid = -1 \r\nShortPressKeys= \"[ a ]\" \r\n");
            // The stored −1 reads back as the uint 4294967295.
            Assert.Equal(4294967295u, ButtonSettings.JoyDevId);
            Assert.Equal(200, ButtonSettings.JoyPressInterval);
            Assert.Equal(" a ", ButtonSettings.ShortPressKeys);

            File.WriteAllText(IniFile, "[General]\nUseJoystick=yes\nJoyPressInterval=abc\n");
            // Under [General], unparsable text throws FormatException rather than falling back to
            // the default.
            Assert.Throws<FormatException>(() => ButtonSettings.UseJoystick);
            Assert.Throws<FormatException>(() => ButtonSettings.JoyPressInterval);
        }

        [Fact]
        public void WritingReplacesOnlyItsKeyAndKeepsEveryOtherLine()
        {
            File.WriteAllText(IniFile, "; tray\n[Other]\nJoyDevId=5\n[General]\nJoyDevId=1\n\n[Last]\nx=1");
            ButtonSettings.JoyDevId = 2;
            ButtonSettings.VixWinMode = true;

            // Only the [General] JoyDevId changes; the new key lands just before the next section,
            // and every other line stays.
            Assert.Equal(new[] { "; tray", "[Other]", "JoyDevId=5", "[General]", "JoyDevId=2", "",
                "VixWinMode=True", "[Last]", "x=1" }, File.ReadAllLines(IniFile));
        }
    }
}
