using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrisonLevelTests : EngineTest
{
    [Fact]
    public void J1_ObjectiveTypesInRealTimeThenShowsOk()
    {
        Application.LoadLevel("Level1");
        var gm = Make<GamePlayManager>("GameManager");
        var objective = Make<Text>("Objective");
        var typing = objective.gameObject.AddComponent<AudioSource>();
        typing.clip = Clip(60f);
        typing.Play();
        gm.Objective = objective;
        gm.ObjectiveTexts = "Escape";
        gm.OkBtn = new GameObject("OkBtn");
        gm.OkBtn.SetActive(false);
        Time.timeScale = 0f;

        Host.Frame();
        Assert.Equal("E", objective.text);
        Assert.False(gm.OkBtn.activeSelf);
        Host.Run(1f);
        Assert.Equal("Escape", objective.text);
        Assert.True(gm.OkBtn.activeSelf);
        Assert.False(typing.isPlaying);
        Assert.Equal(3, HealthScript.EnemyCount);
    }
}
