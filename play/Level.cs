// The host's part for the scene "Level1", which is not written here: it creates the first commit's
// objects and fills their [SerializeField] fields, as the engine's scene loader does.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level1 as built. A cell (x, y, z) of the 3D grid shows on screen at Iso(x, z).
/// </summary>
public class Level
{
    public PuzzleManager Puzzle;
    public UFOMove Ufo;
    public Transform Ufo3D;
    public Transform Camera;
    /// <summary>
    /// Each of these arrays holds one entry per cow, at index 0 or 1. Cow fills the first three at
    /// its index, Build fills EndSpots, and Player.View reads indices 0 and 1 of the first three.
    /// </summary>
    public CowControl[] Cows = new CowControl[2];
    public CowCube[] Bodies = new CowCube[2];
    public CowCube[] Heads = new CowCube[2];
    public EndSpot[] EndSpots = new EndSpot[2];
    public TextMeshProUGUI Counter;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI ClearText;
    /// <summary>
    /// The level keeps its own handle on the background material: Build hands it to the
    /// ImageScroller's m_mat, and Player.View prints its mainTextureOffset.
    /// </summary>
    public Material Background = new Material();
    public GameObject WallSprite;

    public static Level Build()
    {
        // LoadScene comes first because it destroys every GameObject that already exists, so
        // anything made before it would compare equal to null afterwards.
        SceneManager.LoadScene("Level1");
        Level _level = new Level();
        GameObject _puzzle = new GameObject("Puzzle");
        _level.Puzzle = _puzzle.AddComponent<PuzzleManager>();
        _puzzle.AddComponent<SceneChanger>();
        _level.Camera = Make("Main Camera", new Vector3(0, 0, -10)).transform;

        GameObject _ufo = Make("UFO", new Vector3(0, 1.5f, 0));
        _ufo.AddComponent<SpriteRenderer>();
        // AddComponent has already sent Awake, so a value written by Set is first seen by Start or
        // Update on the next Engine.Frame.
        Set(_ufo.AddComponent<SpriteOrderer>(), "m_movable", true);
        _level.Ufo = _ufo.AddComponent<UFOMove>();
        _level.Ufo3D = Make("UFO3D", new Vector3(0, 2, 0)).transform;
        _level.Ufo3D.gameObject.AddComponent<UFODEBUG>();
        Set(_level.Ufo, "m_3DUFO", _level.Ufo3D);
        // Cube puts every cow cube on layer 8. A mask of 1 << 8 (256) therefore matches those
        // cubes and leaves out the wall, which stays on layer 0.
        Set(_level.Ufo, "m_3dMask", (LayerMask)(1 << 8));
        Set(_level.Ufo, "m_animator", _ufo.AddComponent<Animator>());
        Set(_level.Ufo, "m_moveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));

        // Cow 0 has its body at cell (1,0,1) turned 180 and its head at (2,0,1) turned 0. Sprite
        // index 0 gives body_NE, drawn at Iso(1,1) = (0,1,0). Cow 1 has its body at (3,0,2) turned
        // 90 and its head at (3,0,3) turned 270. Index 3 gives body_NW, at Iso(3,2) = (1,2.5,0).
        _level.Cow(0, new Vector3(1, 0, 1), 180, new Vector3(2, 0, 1), 0, 0);
        _level.Cow(1, new Vector3(3, 0, 2), 90, new Vector3(3, 0, 3), 270, 3);
        // With these positions and scales, spot 0 spans x 0.5 to 1.5 and z 0.5 to 2.5, which are
        // cells (1,1) and (1,2) in x and z. Spot 1 spans x 1.5 to 3.5 and z 1.5 to 2.5, which are
        // cells (2,2) and (3,2).
        _level.EndSpots[0] = Spot(new Vector3(1, 0, 1.5f), new Vector3(1, 1, 2));
        _level.EndSpots[1] = Spot(new Vector3(2.5f, 0, 2), new Vector3(2, 1, 1));

        // The wall's box is the unit cube at cell (0,0,1), and its sprite is drawn at Iso(0,1) =
        // (-1,0.5,0).
        Make("Wall", new Vector3(0, 0, 1)).AddComponent<BoxCollider>();
        _level.WallSprite = Make("WallSprite", Iso(0, 1));
        _level.WallSprite.AddComponent<SpriteRenderer>();
        _level.WallSprite.AddComponent<SpriteOrderer>();
        Set(Make("Background", Vector3.zero).AddComponent<ImageScroller>(), "m_mat", _level.Background);

        // The counter starts empty and gets no TextAnimation, because Text adds one only when an
        // animation type is given.
        _level.Counter = Text("MoveCount", "", null);
        _level.Title = Text("Title", "UFO", TextAnimation.AnimationType.Wave_Vert);
        _level.ClearText = Text("StageClear", "STAGE CLEAR", TextAnimation.AnimationType.Rotate_Char);

        Set(_level.Puzzle, "m_shaker", _level.Camera.gameObject.AddComponent<ScreenShake>());
        Set(_level.Puzzle, "m_endSpots", _level.EndSpots);
        Set(_level.Puzzle, "m_ufo", _level.Ufo);
        Set(_level.Puzzle, "m_bounds", new Rect(0, 3, 3, 0));
        Set(_level.Puzzle, "m_moveCountTxt", _level.Counter);
        Set(_level.Puzzle, "m_clearText", _level.ClearText);
        // The curve overshoots: it rises to 1.2 at time 0.7 and settles to 1 at time 1. At time
        // 0.35, halfway into the first segment, this program's curve gives 1.2 × 0.25 × 2 = 0.6.
        Set(_level.Puzzle, "m_clearCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.2f), new Keyframe(1, 1)));
        Set(_level.Puzzle, "m_nextScene", "Level2");
        return _level;
    }

    /// <summary>
    /// The sprite cow at its body's cell, facing from body to head, and its two cubes; a cube's
    /// forward is the cell that its partner swings into.
    /// </summary>
    private void Cow(int _i, Vector3 _body, float _bodyTurn, Vector3 _head, float _headTurn, int _facing)
    {
        // The cow stands at the screen point of its body cell; the cell's y is dropped, since Iso
        // uses only x and z.
        GameObject _cow = Make("Cow", Iso(_body.x, _body.z));
        Cows[_i] = _cow.AddComponent<CowControl>();
        // The parent setter keeps world position, so this sprite's localPosition ends at zero. It
        // is the cow's first child, which Player.View reads through GetChild(0).
        GameObject _sprite = Make("CowSprite", _cow.transform.position);
        _sprite.transform.parent = _cow.transform;
        // Sprites come in the order NE, SE, SW, NW, so _facing must be 0 to 3. The same body array
        // supplies the renderer's sprite and CowControl's list.
        Sprite[] _bodies = Sprites("body");
        _sprite.AddComponent<SpriteRenderer>().sprite = _bodies[_facing];
        _sprite.AddComponent<HoverWave>();
        Set(_sprite.AddComponent<SpriteOrderer>(), "m_movable", true);
        Set(Cows[_i], "m_cowBodySprites", _bodies);
        Set(Cows[_i], "m_cowHeadSprites", Sprites("head"));
        Set(Cows[_i], "m_spriteIndex", _facing);

        Bodies[_i] = Cube("CowBody", _body, _bodyTurn);
        Heads[_i] = Cube("CowHead", _head, _headTurn);
        // Only the head is tagged; the body keeps Untagged.
        Heads[_i].tag = "CowHead";
        // The two cubes point at each other, and both point back to the same CowControl.
        Set(Bodies[_i], "m_otherCube", Heads[_i]);
        Set(Heads[_i], "m_otherCube", Bodies[_i]);
        Bodies[_i].m_linkedCow = Cows[_i];
        Heads[_i].m_linkedCow = Cows[_i];
    }

    /// <summary>
    /// Each call makes four new blank sprites named by part and facing; for example,
    /// Sprites("head")[1] is head_SE.
    /// </summary>
    private static Sprite[] Sprites(string _part) => new[] { "NE", "SE", "SW", "NW" }
        .Select(_facing => new Sprite { name = _part + "_" + _facing }).ToArray();

    private static CowCube Cube(string _name, Vector3 _cell, float _turn)
    {
        GameObject _cube = Make(_name, _cell);
        _cube.layer = 8;
        // The cube turns only about y. Its BoxCollider takes the default unit scale, so it fills
        // exactly its cell.
        _cube.transform.eulerAngles = new Vector3(0, _turn, 0);
        _cube.AddComponent<BoxCollider>();
        return _cube.AddComponent<CowCube>();
    }

    private static EndSpot Spot(Vector3 _position, Vector3 _scale)
    {
        GameObject _spot = Make("EndSpot", _position);
        _spot.transform.localScale = _scale;
        EndSpot _endSpot = _spot.AddComponent<EndSpot>();
        Set(_endSpot, "m_mask", (LayerMask)(1 << 8));
        return _endSpot;
    }

    private static TextMeshProUGUI Text(string _name, string _text, TextAnimation.AnimationType? _animation)
    {
        GameObject _object = new GameObject(_name);
        TextMeshProUGUI _tmp = _object.AddComponent<TextMeshProUGUI>();
        _tmp.text = _text;
        if (_animation.HasValue)
        {
            TextAnimation _textAnimation = _object.AddComponent<TextAnimation>();
            Set(_textAnimation, "m_text", _tmp);
            Set(_textAnimation, "m_aniType", _animation.Value);
        }
        return _tmp;
    }

    private static GameObject Make(string _name, Vector3 _position)
    {
        GameObject _object = new GameObject(_name);
        _object.transform.position = _position;
        return _object;
    }

    /// <summary>
    /// Screen x is x minus z and screen y is half their sum, with screen z left at 0. For example,
    /// Iso(3,2) = (1, 2.5, 0). A step in x moves (1, 0.5) on screen and a step in z moves (-1,
    /// 0.5).
    /// </summary>
    private static Vector3 Iso(float _x, float _z) => new Vector3(_x - _z, (_x + _z) / 2);

    /// <summary>
    /// GetField searches the runtime type, so a private field declared in a base class is not
    /// found. An unknown name gives null, and SetValue then throws NullReferenceException. A value
    /// of the wrong type makes SetValue throw ArgumentException.
    /// </summary>
    private static void Set(object _target, string _field, object _value)
    {
        _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(_target, _value);
    }
}
