using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example's pet room over a save folder of its own.</summary>
public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Host.Start();
    }

    public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

    /// <summary>Changes the save, writes it and starts again from it, with the popups read.</summary>
    protected static void Restart(System.Action<Save> change)
    {
        Save.current.tutorialsRead = new bool[9] { true, true, true, true, true, true, true, true, true };
        change(Save.current);
        SaveLoad.SaveData();
        Host.Start();
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.Equal("", Host.Run(line));
        }
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
