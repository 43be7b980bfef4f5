// The start: does the engine's part on the stand-in. It sets up the levels in code, joins the players and
// feeds them typed input as the input manager would, and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the objects of the level last built so State and the tests can read them; each build
/// overwrites these fields.
/// </summary>
public class Game
{
  /// <summary>
  /// Only the floor gets layer 8, so the ground check's mask 1 &lt;&lt; 8 = 256 counts the floor
  /// but not the crate or the door.
  /// </summary>
  public const int groundLayer = 8;
  /// <summary>
  /// In join order: entry i answers to player number i + 1 in typed commands.
  /// </summary>
  public List<GameObject> players = new List<GameObject>();
  public GameObject crate, door, cameraObject;
  public Button button;
  public BearTrap trap;
  public LevelFinish finish;
  public PlayerJoiningGUI joinPanel;

  public Game()
  {
    Engine.Reset();
    // The list position is the build index: Level1 is 0, Level2 is 1; Level2 names itself as its
    // next scene and has no join panel.
    SceneManager.scenes.Add(("Level1", () => BuildLevel(true, "Level2")));
    SceneManager.scenes.Add(("Level2", () => BuildLevel(false, "Level2")));
    // Only records the name; the level is built at the end of the first frame that Run plays.
    SceneManager.LoadScene("Level1");
    // 0.04 s at 0.02 s a frame is two frames.
    Engine.Run(2 * Time.fixedDeltaTime); // the load, then the level's Start
  }

  static GameObject Box(string name, Vector3 position, Vector3 size, bool isTrigger, Transform parent = null)
  {
    GameObject g = new GameObject(name);
    g.transform.parent = parent;
    g.transform.position = position;
    g.transform.localScale = size;
    g.AddComponent<BoxCollider>().isTrigger = isTrigger;
    return g;
  }

  // The floor runs from x -6 to 30; a player walks right to the crate, the button, the door and the finish,
  // and left to the bear trap and off the edge.
  void BuildLevel(bool withJoinPanel, string nextScene)
  {
    // Centre 12 and width 36 give x -6 to 30 with the top face at y 0, so a player of height 2
    // stands at y 1 and a unit crate at y 0.5.
    Box("Floor", new Vector3(12, -0.5f, 0), new Vector3(36, 1, 4), false).layer = groundLayer;
    cameraObject = new GameObject("Camera");
    cameraObject.transform.position = new Vector3(1, 5, -12);
    CameraController cameraController = cameraObject.AddComponent<CameraController>();
    // Starts empty; the join panel gets this controller, and the tests expect both players'
    // transforms in it once both have joined.
    cameraController.targets = new List<Transform>();
    cameraController.offset = new Vector3(0, 4, -12);
    if (withJoinPanel)
    {
      // Level2 does not set this field, so after a load it still points at Level1's panel.
      joinPanel = new GameObject("JoinPanel").AddComponent<PlayerJoiningGUI>();
      joinPanel.text = new GameObject("Text").AddComponent<TextMeshPro>();
      joinPanel.title = new GameObject("Title").AddComponent<TextMeshPro>();
      joinPanel.title.text = "Join the game";
      joinPanel.panel = new GameObject("Panel");
      joinPanel.cameraController = cameraController;
    }
    crate = Box("Crate", new Vector3(4.5f, 0.5f, 0), Vector3.one, false);
    crate.tag = "Crate";
    crate.AddComponent<Rigidbody>().drag = 8;
    // Spans x 13.5 to 14.5 and y 0 to 3, across the way to the finish.
    door = Box("Door", new Vector3(14, 1.5f, 0), new Vector3(1, 3, 4), false);
    button = Box("Button", new Vector3(9, 0.25f, 0), new Vector3(2, 0.5f, 4), true).AddComponent<Button>();
    button.door = door;
    button.anim = button.gameObject.AddComponent<Animator>();
    // Trigger at x -3.5 to -2.5, left of both spawns.
    trap = Box("BearTrap", new Vector3(-3, 0.25f, 0), new Vector3(1, 0.5f, 4), true).AddComponent<BearTrap>();
    trap.spawnLocation = new Vector3(0, 1, 0);
    trap.animator = trap.gameObject.AddComponent<Animator>();
    trap.audioSource = trap.gameObject.AddComponent<AudioSource>();
    trap.clip = new AudioClip();
    // Spans y -11 to -9, far below the floor, and 200 wide, so a fall off either end lands in it.
    FallOff fallOff = Box("FallOff", new Vector3(12, -10, 0), new Vector3(200, 2, 20), true).AddComponent<FallOff>();
    fallOff.tpPos = new GameObject("TpPos");
    fallOff.tpPos.transform.position = new Vector3(1, 1, 0);
    // Covers x 18 to 22, so players put at x 20 and 18.5 are both inside.
    finish = Box("Finish", new Vector3(20, 1, 0), new Vector3(4, 2, 4), true).AddComponent<LevelFinish>();
    finish.transitionAnim = new GameObject("Transition").AddComponent<Animator>();
    finish.sceneName = nextScene;
    finish.nextLevelStartLocation = new Vector3(0, 1, 0);
  }

  // The player prefab, made where the input manager puts it; PlayerJoining moves it to its spawn.
  void Join()
  {
    GameObject player = Box("Player", new Vector3(0, 3, 0), new Vector3(1, 2, 1), false);
    player.tag = "Player";
    Rigidbody rb = player.AddComponent<Rigidbody>();
    // World height 2 is the player's feet, one below its centre at 3; standing at y 1, the box
    // spans y -0.1 to 0.1 across the floor's top.
    GroundCheck groundCheck = Box("GroundCheck", new Vector3(0, 2, 0), new Vector3(0.8f, 0.2f, 0.8f), true, player.transform).AddComponent<GroundCheck>();
    groundCheck.groundLayerMask = 1 << groundLayer;
    Movement movement = player.AddComponent<Movement>();
    // Movement, LeafBlower and Vacuum start disabled; the tests expect them enabled once both
    // players have joined.
    movement.enabled = false;
    movement.rb = rb;
    movement.groundCheck = groundCheck;
    movement.maxSpeed = 6;
    movement.moveSpeed = 40;
    movement.airMoveSpeedMultiplier = 0.5f;
    movement.jumpSpeed = 9;
    movement.airDrag = 1;
    movement.extraGravity = 10;
    movement.LBMesh = Kid(player, "KidLeafBlower", out movement.LBAnim, out movement.LBSpine);
    movement.DSMesh = Kid(player, "KidDustSucker", out movement.DSAnim, out movement.DSSpine);
    LeafBlower leafBlower = player.AddComponent<LeafBlower>();
    leafBlower.enabled = false;
    (leafBlower.pS, leafBlower.audioSource) = Tool(player);
    Vacuum vacuum = player.AddComponent<Vacuum>();
    vacuum.enabled = false;
    vacuum.groundCheck = groundCheck;
    (vacuum.pS, vacuum.audioSource) = Tool(player);
    PlayerJoining joining = player.AddComponent<PlayerJoining>();
    joining.movement = movement;
    // The tests expect the first player at (2, 1, 0) and the second at (0, 1, 0).
    joining.spawnLocationPlayer = new[] { new Vector3(2, 1, 0), new Vector3(0, 1, 0) };
    players.Add(player);
    joinPanel.gameObject.SendMessage("OnPlayerJoined");
  }

  // Each tool's particles and its sound, silent until it shoots.
  static (ParticleSystem, AudioSource) Tool(GameObject player)
  {
    AudioSource sound = player.AddComponent<AudioSource>();
    // Silent until the tool's script raises it; the tests expect it above 0 while shooting.
    sound.volume = 0;
    // Both tools add to the same object, where GetComponent would find only the first AudioSource,
    // so each tool is handed its own pair here.
    return (player.AddComponent<ParticleSystem>(), sound);
  }

  static GameObject Kid(GameObject player, string name, out Animator anim, out GameObject spine)
  {
    GameObject kid = new GameObject(name);
    kid.transform.parent = player.transform;
    // Kid and spine sit at the player's centre and, as children, follow its moves.
    kid.transform.position = player.transform.position;
    kid.SetActive(false);
    anim = kid.AddComponent<Animator>();
    spine = new GameObject("Spine");
    spine.transform.parent = kid.transform;
    spine.transform.position = player.transform.position;
    return kid;
  }

  // One typed line: join, <player> <Action> <x> [<y>], or wait <seconds>. Gives what is printed.
  public string Do(string line)
  {
    // For "2 ShootDirection 0.6 0.8" the numbers are [NaN, 0.6, 0.8]: numbers[k] always holds
    // words[k + 1] parsed.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float[] numbers = words.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
    // Blank lines and lines starting with # print nothing.
    if (words.Length == 0 || words[0].StartsWith("#")) return "";
    // join takes no other word; wait takes one number, and a negative or unreadable one falls
    // through to "not a command".
    if (words.Length == 1 && words[0] == "join") Join();
    else if (words.Length == 2 && words[0] == "wait" && numbers[0] >= 0) { Engine.Run(numbers[0]); return State(); }
    else if (words.Length is 3 or 4 && int.TryParse(words[0], out int player) && !numbers.Skip(1).Any(float.IsNaN)
      && new[] { "Move", "Jump", "Restart", "Shoot", "ShootDirection" }.Contains(words[1]))
    {
      // Numbers count from 1, so 0 or a player not yet joined gives this message.
      if (player < 1 || player > players.Count) return "player " + player + " has not joined";
      object value = words[1] is "Move" or "ShootDirection" ? new Vector2(numbers[1], words.Length == 4 ? numbers[2] : 0) : numbers[1];
      // "1 Move 1" calls OnMove on every script of player 1.
      players[player - 1].SendMessage("On" + words[1], new InputAction.CallbackContext(value));
    }
    else return "not a command: " + line;
    // Only wait prints the state; join and player actions print nothing.
    return "";
  }

  string State()
  {
    var lines = new List<string> { FormattableString.Invariant($"time {Time.time:F2} scene {SceneManager.sceneName}") };
    for (int i = 0; i < players.Count; i++)
    {
      Movement m = players[i].GetComponent<Movement>();
      Rigidbody rb = players[i].GetComponent<Rigidbody>();
      // With the dust sucker mesh inactive the leaf blower's animator is read; likewise the
      // vacuum's sound and particles are read only while it is enabled.
      Animator kid = m.DSMesh.activeSelf ? m.DSAnim : m.LBAnim;
      Vacuum vacuum = players[i].GetComponent<Vacuum>();
      LeafBlower leafBlower = players[i].GetComponent<LeafBlower>();
      AudioSource sound = vacuum.enabled ? vacuum.audioSource : leafBlower.audioSource;
      ParticleSystem particles = vacuum.enabled ? vacuum.pS : leafBlower.pS;
      lines.Add(FormattableString.Invariant($"player {i + 1} at {players[i].transform.position} velocity {rb.velocity} grounded {m.groundCheck.isGrounded} facing {(m.direction ? "right" : "left")} Running {kid.GetBool("Running")} Jumping {kid.GetBool("Jumping")} {(vacuum.enabled ? "vacuum" : "leaf blower")} volume {sound.volume:F2} particles {particles.particleCount}"));
    }
    lines.Add(FormattableString.Invariant($"crate at {crate.transform.position} door height {door.transform.position.y:F2} button Pressed {button.anim.GetBool("Pressed")} trap Closed {trap.animator.GetBool("Closed")} transition end {finish.transitionAnim.GetBool("end")}"));
    // Newlines become " / " so the panel stays on one line; "shows" is true only with the text
    // enabled and the panel active.
    lines.Add($"join text \"{joinPanel.text.text.Replace("\n", " / ")}\" shows {joinPanel.text.enabled && joinPanel.panel.activeSelf} camera at {cameraObject.transform.position}");
    return string.Join("\n", lines);
  }

  static void Main()
  {
    Game game = new Game();
    // Runs until ReadLine gives null at the end of input.
    for (string line; (line = Console.ReadLine()) != null;)
    {
      string said = game.Do(line);
      // Echoes each line after "> ", then its output on new lines when there is any.
      Console.WriteLine("> " + line + (said == "" ? "" : "\n" + said));
    }
  }
}
