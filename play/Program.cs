// play: the one short example that does the engine's part. It builds Level1 as its scene would, runs
// the player loop and takes one typed command a line (see README.md).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

Level level = Level.Build();
// This frame runs every Start and one Update before the first view, so the view shows the level
// after its first frame.
Engine.Frame(Player.Step);
Console.Write(Player.View(level));
// Input ends when ReadLine gives null or when the line is quit, with surrounding spaces allowed.
for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    // The scene name is read before the command so that a change during its frames can be seen.
    // The callback refreshes before ahead of each frame only while this scene is still active.
    string scene = SceneManager.GetActiveScene().name;
    string before = null;
    // When the scene changes, the view of its last frame is shown first.
    if (Player.Do(level, line.Trim(), () => before = SceneManager.GetActiveScene().name == scene ? Player.View(level) : before))
    {
        // The old scene's last view is printed only when the scene changed. An unknown command
        // prints no view, since Do returns false.
        Console.Write(SceneManager.GetActiveScene().name != scene ? before : "");
        Console.Write(Player.View(level));
    }
}

/// <summary>
/// Turns a typed command into the input or scene event that it stands for, then runs frames until
/// what it started is over.
/// </summary>
public static class Player
{
    /// <summary>
    /// These are seconds per frame, so fifty frames make one second of game time.
    /// </summary>
    public const float Step = 0.02f;

    public static bool Do(Level _level, string _command, Action _beforeFrame = null)
    {
        // The command splits into at most two parts: the first word picks the command and the
        // rest, spaces and all, is its argument, as in "text Wave_Vert".
        string[] _words = _command.Split(' ', 2);
        switch (_words[0])
        {
            case "left":
            case "right":
                // Input.Clear runs at the end of every frame, so an axis or key is seen only in
                // the first frame of the loop below.
                Input.SetAxis("Horizontal", _words[0] == "left" ? -1 : 1);
                break;
            case "up":
            case "down":
                Input.SetAxis("Vertical", _words[0] == "down" ? -1 : 1);
                break;
            case "space":
                Input.Press(KeyCode.Space);
                break;
            case "q":
                Input.Press(KeyCode.Q);
                break;
            // Enum.TryParse also accepts numbers that name no member, so IsDefined turns away
            // "text 99". A failed match falls to default and is reported as unknown.
            case "text" when _words.Length > 1 && Enum.TryParse(_words[1], out TextAnimation.AnimationType _type) && Enum.IsDefined(_type):
                _level.Title.GetComponent<TextAnimation>().SetAnimation(_type);
                break;
            case "gizmos":
                Engine.DrawGizmos();
                break;
            default:
                Console.WriteLine("unknown: " + _command);
                return false;
        }
        // At least one frame runs, then more while any coroutine remains. The loop stops after
        // about 10 seconds of game time, roughly 500 frames.
        float _time = 0;
        do
        {
            _beforeFrame?.Invoke();
            Engine.Frame(Step);
            _time += Step;
        }
        while (Engine.Coroutines > 0 && _time < 10);
        return true;
    }

    public static string View(Level _level)
    {
        string _view = "scene " + SceneManager.GetActiveScene().name + "\n";
        // After a scene load, every Level1 object has been destroyed and compares equal to null,
        // so only the scene name is shown.
        if (_level.Puzzle == null)
        {
            return _view;
        }
        _view += $"saucer {_level.Ufo.transform.position}  UFO3D {_level.Ufo3D.position}  moves {_level.Counter.text}  " +
            $"SpeedUp {_level.Ufo.GetComponent<Animator>().GetBool("SpeedUp")}\n";
        for (int i = 0; i < 2; i++)
        {
            SpriteRenderer _sprite = _level.Cows[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
            _view += $"cow {i + 1} {_sprite.sprite.name} at {_level.Cows[i].transform.position}" +
                $"  sprite {_sprite.transform.localPosition} order {_sprite.sortingOrder}" +
                $"  body {Cube(_level.Bodies[i])}  head {Cube(_level.Heads[i])}\n";
        }
        _view += $"end spots filled {string.Join(" ", _level.EndSpots.Select(_spot => _spot.CheckEndSpot()))}\n";
        _view += $"clear text active {_level.ClearText.gameObject.activeSelf} scale {_level.ClearText.transform.localScale}\n";
        _view += $"title {string.Join(" ", _level.Title.canvasRenderer.vertices.Select(_v => new Vector2(_v.x, _v.y)))}\n";
        return _view + $"background {_level.Background.mainTextureOffset}  camera {_level.Camera.position}\n";
    }

    /// <summary>
    /// This prints the position and the y angle rounded to whole degrees, for example (3.00, 0.00,
    /// 2.00) 90°.
    /// </summary>
    private static string Cube(CowCube _cube) => $"{_cube.transform.position} {_cube.transform.eulerAngles.y:F0}°";
}
