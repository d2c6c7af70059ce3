/*
 * Checks that the save survives a write and a read, and that loading a file holding another
 * serialized type throws SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// This class is serializable but is not a save type, so it tests the loader's refusal.
    /// </summary>
    [Serializable]
    class Intruder
    {
    }

    [Fact]
    public void SaveRoundTripsAndRefusesForeignTypes()
    {
        Save.current.berryAmounts[2] = 4;
        Save.current.hatsOwned[1] = true;
        Save.current.tutorialsRead[3] = true;
        Save.current.pet.name = "Pip";
        SaveLoad.SaveData();
        Save.current = null;
        SaveLoad.LoadData();
        Assert.Equal(4, Save.current.berryAmounts[2]);
        Assert.True(Save.current.hatsOwned[1]);
        Assert.True(Save.current.tutorialsRead[3]);
        Assert.Equal("Pip", Save.current.pet.name);

        // Overwrites the save file with a BinaryFormatter stream of the foreign type.
        using (FileStream file = File.Create(Application.persistentDataPath + "/save.bry"))
        {
            new BinaryFormatter().Serialize(file, new Intruder());
        }
        Assert.Throws<SerializationException>(SaveLoad.LoadData);
    }
}
