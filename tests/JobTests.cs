using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void PlayTimeIsCountedSavedAndShown()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "program-tests.prefs");
        PlayerPrefs.DeleteAll();
        Engine.RegisterScene(0, () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            var stats = new GameObject("Stats");
            stats.AddComponent<Text>();
            stats.AddComponent<TestShowText>();
        });
        Engine.LoadScene(0);
        Engine.Wait(3);
        Assert.Equal(3, GameManager.manager.GamingTime);
        Assert.Equal(3, PlayerPrefs.GetInt("GamingTime"));
        Engine.Frame(); // 文字在下一帧的 Update 里刷新
        Assert.StartsWith("总游戏时长：00:00:03", Engine.Find("Stats").GetComponent<Text>().text);
    }
}
