/*
 * Loads a scene with a Canvas holding ScoreCount, steps frames, and checks reloads through Unity's
 * rule that a destroyed object compares as false.
 */
using UnityEngine;
using Xunit;
using static Helper;

public class ScoreCountTests
{
    static ScoreCount Level(float time = 0)
    {
        // The setup lambda builds the tagged Canvas and sets its starting time.
        Load("Level", () => Make("Canvas", tag: "Canvas", components: typeof(ScoreCount)).GetComponent<ScoreCount>().time = time);
        return GameObject.Find("Canvas").GetComponent<ScoreCount>();
    }

    [Fact]
    public void ATimeBelowZeroReloadsTheScene()
    {
        var score = Level();
        score.time = -10;
        Frames(1);
        Assert.False(score);
        // The reloaded scene holds a new ScoreCount whose time starts at zero.
        Assert.Equal(0, GameObject.Find("Canvas").GetComponent<ScoreCount>().time);
    }

    [Fact]
    public void AFinishWinsAndNothingIsLostAfterIt()
    {
        var score = Level();
        score.finishTouch = true;
        Frames(1);
        Assert.True(score.win);
        score.time = -10;
        Frames(1);
        Assert.True(score);
    }

    [Fact]
    public void OnTheGroundTheTimeRunsOutAndTheSceneReloads()
    {
        var score = Level(0.5f);
        Frames(5);
        // Without groundTouch, time stays unchanged across frames.
        Assert.Equal(0.5f, score.time);
        score.groundTouch = true;
        Frames(25);
        Assert.True(score);
        Frames(2);
        // The scene survives 25 ground frames, then reloads within two more.
        Assert.False(score);
    }
}
