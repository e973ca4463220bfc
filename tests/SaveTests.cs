/*
 * Checks the save file: the first start writes the inspector's data, a later start keeps what was
 * saved, and Load gives null when there is no file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : World {
    [Fact]
    public void FirstStartWritesTheInspectorDataAndLaterStartsKeepWhatWasSaved() {
        Example.Start("Main", 0, 0);
        PlayerData save = DataManager.instance.Load();
        Assert.Equal((0f, 1, 110f), (save.totalEarning, save.unlockedLevel, save.vehiclesData[1].engineValues.maxSpeed));
        save.totalEarning = 1234f;
        save.unlockedLevel = 4;
        save.vehiclesData[1].engineValues.brakeTorque = 42f;
        DataManager.instance.Save(save);
        // The second start must not overwrite the save: the changed brake torque 42 is kept and
        // the untouched maxSpeed is still 110.
        Example.Start("Main", 0, 0);
        save = DataManager.instance.Load();
        Assert.Equal((1234f, 4, 42f, 110f), (save.totalEarning, save.unlockedLevel, save.vehiclesData[1].engineValues.brakeTorque, save.vehiclesData[1].engineValues.maxSpeed));
    }

    [Fact]
    public void LoadWithNoFileReturnsNull() {
        Example.Start("Main", 0, 0);
        // The file is persistentDataPath/identifier.dat, inside this test's own temporary folder.
        File.Delete(Application.persistentDataPath + "/" + Application.identifier + ".dat");
        Assert.Null(DataManager.instance.Load());
    }
}
