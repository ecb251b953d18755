/*
 * Tests that level data and settings survive a reload from disk, that an older serialized settings
 * object is read as current settings, and that deleting saved data leaves defaults. FreshLoad
 * keeps the files' bytes across deleteSavedData so the next reads come from disk.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SavedDataTests : GameTest {
    // The game keeps what it read in memory; deleteSavedData is how it forgets, so the files are
    // put back after it to read them as a new start would.
    void FreshLoad() {
        string[] names = { "data.dat", "settings.dat" };
        // Bytes are read before deleting, since deleteSavedData removes data.dat.
        byte[][] files = names.Select(n => File.ReadAllBytes(Path.Combine(data, n))).ToArray();
        PlayerData.deleteSavedData();
        for (int i = 0; i < names.Length; i++) File.WriteAllBytes(Path.Combine(data, names[i]), files[i]);
    }

    [Fact]
    public void LevelDataAndSettingsReadBackAfterAFreshLoad() {
        Complete(4);
        PlayerData.setSetting(PlayerData.SETTING_APP_RATED, true);
        FreshLoad();
        Assert.True((bool)PlayerData.loadLevelData()[4]["completed"]);
        // Only level 4 was completed, so level 5 has no entry.
        Assert.False(PlayerData.loadLevelData().ContainsKey(5));
        Assert.True(PlayerData.getBooleanSetting(PlayerData.SETTING_APP_RATED));
        // Sounds muted was never set, so it reads as the default false.
        Assert.False(PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED));
    }

    [Fact]
    public void OldSettingsWithSoundsOffReadAsMuted() {
        // Writes a Settings object straight to settings.dat with BinaryFormatter instead of
        // through setSetting.
        using (FileStream file = File.Create(Path.Combine(data, "settings.dat")))
            new BinaryFormatter().Serialize(file, new PlayerData.Settings(true, false));
        Assert.True(PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED));
        // The converted settings gain no last-add-offset entry.
        Assert.False(PlayerData.loadSettings().ContainsKey(PlayerData.SETTING_LAST_ADD_OFFSET));
    }

    [Fact]
    public void DeletedDataLeavesDefaults() {
        Complete(4);
        PlayerData.setSetting(PlayerData.SETTING_SOUNDS_MUTED, true);
        PlayerData.deleteSavedData();
        Assert.Empty(PlayerData.loadLevelData());
        Assert.False(PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED));
        Assert.False(File.Exists(Path.Combine(data, "data.dat")));
    }
}
