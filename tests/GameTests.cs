using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static void Begin(string scene)
    {
        Program.Register();
        foreach (GameManager kept in Object.FindObjectsOfType<GameManager>())
        {
            Object.Destroy(kept.gameObject);
        }
        SceneManager.LoadScene(scene);
        Run(1);
    }

    static void Run(int frames, params string[] keys)
    {
        Input.held.Clear();
        Input.held.UnionWith(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    static T Find<T>() where T : Component => Object.FindObjectsOfType<T>()[0];

    [Fact]
    public void StartButtonClearsTimeAndTriesAndLoadsTheFirstStage()
    {
        Begin("Scene00");
        Run(10, "r");
        SceneManager.LoadScene("Title");
        Run(1);
        GameManager manager = Find<GameManager>();
        Assert.True(manager.playTime > 0 && manager.Try == 1);
        Find<start>().OnClick();
        Assert.True(manager.playTime == 0 && manager.Try == 0);
        Run(1);
        Assert.Equal("Scene00", SceneManager.GetActiveScene().name);
    }
}
