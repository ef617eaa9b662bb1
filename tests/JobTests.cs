/*
 * Plays a built level through scripted commands and frames, then checks positions, parents, sprite
 * names, the move counter, console output and the active scene. xUnit makes a new instance for
 * each test, so each one starts from a freshly built level on which the constructor has already
 * run one frame. Do sends commands to Player.Do, Frames advances the loop, Output captures what is
 * printed, and At compares vectors within 0.01. A test that rebuilds the level assigns m_level
 * again, so the helpers that follow act on the new level.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules that the jobs rest on. Each builds Level1 and plays it
/// through the player loop with play's commands, as play does.
/// </summary>
public class JobTests
{
    private Level m_level = Level.Build();

    public JobTests()
    {
        // One frame runs before any command, so every test begins after the level has already
        // taken one step.
        Engine.Frame(Player.Step);
    }

    [Fact]
    public void MoveStepsBothSaucersAndCounts()
    {
        Do("right", "up");
        // One right and one up put the 2D saucer at (0, 2.5, 0) and the 3D saucer at (1, 2, 1),
        // and the counter shows two moves padded to three digits.
        At(0, 2.5f, 0, m_level.Ufo.transform.position);
        At(1, 2, 1, m_level.Ufo3D.position);
        Assert.Equal("002", m_level.Counter.text);
    }

    [Fact]
    public void MoveOutOfBoundsIsRefused()
    {
        // Do still requires Player.Do to return true here, so the refusal is seen only in the
        // printed message and in the unchanged positions and counter.
        Assert.Contains("out of bounds", Output(() => Do("down")));
        At(0, 1.5f, 0, m_level.Ufo.transform.position);
        At(0, 2, 0, m_level.Ufo3D.position);
        Assert.Equal("000", m_level.Counter.text);
    }

    [Fact]
    public void BeamGrabsAndDropsACow()
    {
        Do("right", "up", "space");
        Transform _body = m_level.Bodies[0].transform;
        Transform _sprite = m_level.Cows[0].transform.GetChild(0);
        Assert.Same(m_level.Ufo3D, _body.parent);
        Assert.Same(_body, m_level.Heads[0].transform.parent);
        Assert.Same(m_level.Ufo.transform, m_level.Cows[0].transform.parent);
        // The grab sets the saucer's SpeedUp animator flag, and over the next 100 frames the cow
        // sprite's local height must stay between 0.15 and 0.35 and vary by more than 0.02, so it
        // bobs rather than sits still.
        Assert.True(SpeedUp());
        float[] _heights = Enumerable.Range(0, 100).Select(_ =>
        {
            Engine.Frame(Player.Step);
            return _sprite.localPosition.y;
        }).ToArray();
        Assert.All(_heights, _y => Assert.InRange(_y, 0.15f, 0.35f));
        Assert.True(_heights.Max() - _heights.Min() > 0.02f);

        // Dropping unparents both body and head, clears the flag and puts the sprite back at its
        // local origin.
        Do("space");
        Assert.Null(_body.parent);
        Assert.Null(m_level.Heads[0].transform.parent);
        Assert.False(SpeedUp());
        At(0, 0, 0, _sprite.localPosition);

        // Over the wall, which isn't on the cows' layer, the beam stays off.
        Do("left", "space");
        Assert.False(SpeedUp());
    }

    [Fact]
    public void BeamOnTheHeadShiftsTheSprite()
    {
        Do("right", "right", "up", "space");
        // Two rights and an up place the beam over the cow's head, and the grab there moves the
        // cow's 2D position to (1, 1.5, 0) and shows the head_NE sprite.
        At(1, 1.5f, 0, m_level.Cows[0].transform.position);
        Assert.Equal("head_NE", SpriteName(0));
    }

    [Fact]
    public void CarriedCowMovesAndTurns()
    {
        Do("right", "up", "space", "up");
        // Moving up while carrying puts the body at (1, 0, 2) and the head at (1, 0, 1), so the
        // cow turns to body_SE; the counter reads three, so the grab itself is not counted as a
        // move.
        At(1, 0, 2, m_level.Bodies[0].transform.position);
        At(1, 0, 1, m_level.Heads[0].transform.position);
        Assert.Equal("body_SE", SpriteName(0));
        Assert.Equal("003", m_level.Counter.text);
    }

    [Fact]
    public void CarriedCowThatCannotFollowIsDropped()
    {
        Do("right", "up", "space", "left");
        // The cow cannot follow the move left, so it stays unparented at (1, 0, 1) while the
        // saucer still moves to (0, 2, 1).
        Assert.Null(m_level.Bodies[0].transform.parent);
        At(1, 0, 1, m_level.Bodies[0].transform.position);
        At(0, 2, 1, m_level.Ufo3D.position);
        Assert.False(SpeedUp());
    }

    [Fact]
    public void BlockedSwingKeepsTheCowStraightOrDropsIt()
    {
        // The swing cell is blocked but the head's own way is free: the cow moves without turning.
        Blocker(2, 0);
        Do("right", "up", "space", "right");
        At(2, 0, 1, m_level.Bodies[0].transform.position);
        At(3, 0, 1, m_level.Heads[0].transform.position);
        Assert.Equal("body_NE", SpriteName(0));

        // Both blocked: CheckMove refuses, so no half ends in a blocker.
        m_level = Level.Build();
        Blocker(2, 0);
        Blocker(3, 1);
        Do("right", "up", "space", "right");
        Assert.Null(m_level.Bodies[0].transform.parent);
        At(1, 0, 1, m_level.Bodies[0].transform.position);
        At(2, 0, 1, m_level.Heads[0].transform.position);
        At(2, 2, 1, m_level.Ufo3D.position);
    }

    [Fact]
    public void FillingEverySpotWinsAndLoadsTheNextScene()
    {
        Do("right", "up", "space", "up", "space");
        // After the first delivery only spot 0 is filled, so the level is not yet won.
        Assert.True(m_level.EndSpots[0].CheckEndSpot());
        Assert.False(m_level.EndSpots[1].CheckEndSpot());
        Assert.True(m_level.Ufo.enabled);
        Assert.False(m_level.ClearText.gameObject.activeSelf);

        Do("right", "right", "space", "left");
        // Space is queued as a key press instead of going through Do, so the drop that completes
        // the level happens inside Frames, where the win message is captured.
        Input.Press(KeyCode.Space);
        Assert.Contains("YOU WIN!", Output(() => Frames(60)));
        Assert.False(m_level.Ufo.enabled);
        Assert.True(m_level.ClearText.gameObject.activeSelf);
        At(1, 1, 1, m_level.ClearText.transform.localScale);
        At(0, 0, -10, m_level.Camera.position);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        // The scene is still Level1 after 60 frames and is Level2 after 150 more, and a new build
        // then returns the puzzle held by PuzzleManager.Instance.
        Frames(150);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Same(Level.Build().Puzzle, PuzzleManager.Instance);
    }

    [Fact]
    public void GotoSceneLoadsByName()
    {
        m_level.Puzzle.GetComponent<SceneChanger>().GotoScene("Level2");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CowSpritesTurnBothWays()
    {
        // A single q turns both cows, cow 0 to body_SE and cow 1 to body_NE, and Rotate(false)
        // turns cow 1 the other way to body_NW.
        Do("q");
        Assert.Equal("body_SE", SpriteName(0));
        Assert.Equal("body_NE", SpriteName(1));
        m_level.Cows[1].Rotate(false);
        Assert.Equal("body_NW", SpriteName(1));
    }

    [Fact]
    public void SpritesSortByScreenHeight()
    {
        Do("right", "up", "right");
        // After right, up, right the saucer's sorting order is -3, and the wall sprite carries no
        // SpriteOrderer.
        Assert.Equal(-3, m_level.Ufo.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Null(m_level.WallSprite.GetComponent<SpriteOrderer>());
    }

    [Fact]
    public void BackgroundScrollsWithTime()
    {
        // Both texture offset axes must match Time.time to four decimals.
        Assert.Equal(Time.time, m_level.Background.mainTextureOffset.x, 4);
        Assert.Equal(Time.time, m_level.Background.mainTextureOffset.y, 4);
    }

    [Fact]
    public void TextAnimationsMoveTheGlyphs()
    {
        TextAnimation _animation = m_level.ClearText.GetComponent<TextAnimation>();
        m_level.ClearText.gameObject.SetActive(true);
        Vector3[] Draw(TextAnimation.AnimationType _type)
        {
            _animation.SetAnimation(_type);
            Engine.Frame(Player.Step);
            return m_level.ClearText.canvasRenderer.vertices;
        }
        Vector3[] _laid = Draw(TextAnimation.AnimationType.None);
        // With None the drawn vertices equal the mesh's laid-out quads.
        Assert.Equal(m_level.ClearText.mesh.vertices, _laid);

        // "STAGE CLEAR": glyph 5 is the space.
        Vector3[] _wave = Draw(TextAnimation.AnimationType.Wave_Char);
        for (int i = 0; i < _laid.Length; i++)
        {
            // All four corners of a glyph must move by the same vertical amount: i / 4 * 4 is the
            // glyph's first corner, so corner 7 is compared with corner 4.
            At(0, _wave[i / 4 * 4].y - _laid[i / 4 * 4].y, 0, _wave[i] - _laid[i]);
        }
        // Vertices 20 to 23 belong to glyph 5, the space, which does not move.
        Assert.Equal(_laid.Skip(20).Take(4), _wave.Skip(20).Take(4));
        Assert.NotEqual(_laid[0], _wave[0]);

        Vector3[] _vertexWave = Draw(TextAnimation.AnimationType.Wave_Vert);
        // Wave_Vert moves vertices separately, so corners 0 and 1 of the same glyph get different
        // vertical offsets.
        Assert.NotEqual(_vertexWave[0].y - _laid[0].y, _vertexWave[1].y - _laid[1].y, 3);

        m_level.ClearText.maxVisibleCharacters = 2;
        Vector3[] _turned = Draw(TextAnimation.AnimationType.Rotate_Char);
        // With two visible glyphs, Rotate_Char turns glyphs 0 and 1 about their centres, so glyph
        // 0's corners still average (0.5, 0.5, 0) and every vertex from 8 on stays where it was
        // laid out.
        At(0.5f, 0.5f, 0, _turned.Take(4).Aggregate((_a, _b) => _a + _b) * 0.25f);
        Assert.NotEqual(_laid[0], _turned[0]);
        Assert.NotEqual(_laid[4], _turned[4]);
        Assert.Equal(_laid.Skip(8), _turned.Skip(8));
    }

    [Fact]
    public void GizmoPassDrawsSpotsAndTheBeam()
    {
        Do("right", "up", "space");
        string _drawn = Output(Engine.DrawGizmos);
        // After the grab the gizmo pass draws a magenta spot cube, a cyan beam line and a white
        // cube around the cow's cell.
        Assert.Contains($"DrawWireCube {Color.magenta} {new Vector3(1, 0, 1.5f)} {new Vector3(0.8f, 0.8f, 1.6f)}", _drawn);
        Assert.Contains($"DrawLine {Color.cyan} {new Vector3(1, 0, 1)} {new Vector3(1, 3, 1)}", _drawn);
        Assert.Contains($"DrawWireCube {Color.white} {new Vector3(1, 0, 1)} {new Vector3(1, 4, 1)}", _drawn);
    }

    private void Do(params string[] _commands)
    {
        foreach (string _command in _commands)
        {
            // Every command must be accepted, so a rejected one fails the test here.
            Assert.True(Player.Do(m_level, _command));
        }
    }

    private static void Frames(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            Engine.Frame(Player.Step);
        }
    }

    private static string Output(Action _action)
    {
        // Console output is redirected only while _action runs and is restored in finally even if
        // an assertion inside throws.
        TextWriter _console = Console.Out;
        StringWriter _output = new StringWriter();
        Console.SetOut(_output);
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(_console);
        }
        return _output.ToString();
    }

    private bool SpeedUp() => m_level.Ufo.GetComponent<Animator>().GetBool("SpeedUp");

    private string SpriteName(int _cow) => m_level.Cows[_cow].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name;

    /// <summary>
    /// A box collider placed at cell (_x, 0, _z) blocks moves into that cell.
    /// </summary>
    private static void Blocker(float _x, float _z)
    {
        GameObject _blocker = new GameObject("Blocker");
        _blocker.transform.position = new Vector3(_x, 0, _z);
        _blocker.AddComponent<BoxCollider>();
    }

    private static void At(float _x, float _y, float _z, Vector3 _v)
    {
        // The vectors must lie within 0.01 of each other, and the actual vector is shown when they
        // do not.
        Assert.True((_v - new Vector3(_x, _y, _z)).magnitude < 0.01f, _v.ToString());
    }
}
