using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the example's level with its typed input; a player is put somewhere only to save a walk.
public class GameTests
{
  static Game Play(params string[] lines)
  {
    Game g = new Game();
    foreach (string line in lines) g.Do(line);
    return g;
  }

  static Game Both(params string[] lines) => Play(new[] { "join", "wait 0.5", "join", "wait 0.5" }.Concat(lines).ToArray());

  static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.05f, expected + " is not " + actual);

  static void Put(GameObject g, float x, float y)
  {
    g.transform.position = new Vector3(x, y, 0);
    g.GetComponent<Rigidbody>().velocity = Vector3.zero;
  }

  static Vector3 Velocity(GameObject player) => player.GetComponent<Rigidbody>().velocity;

  [Fact]
  public void JoinPanelShowsWhoHasJoined()
  {
    Game g = Play();
    // Before anyone joins, the panel lists both slots, one per line.
    Assert.Equal("Player 1: Press start to join\nPlayer 2: Press start to join", g.joinPanel.text.text);
    g.Do("join");
    Assert.Equal("Player 1: Connected\nPlayer 2: Press start to join", g.joinPanel.text.text);
    g.Do("join");
    Assert.False(g.joinPanel.text.enabled);
    Assert.False(g.joinPanel.panel.activeSelf);
    // The camera's targets are the players' transforms in join order.
    Assert.Equal(g.players.Select(p => p.transform), g.joinPanel.cameraController.targets);
  }

  [Fact]
  public void PlayersSpawnWithTheirTools()
  {
    // One join and 0.1 s (five frames) already put player 1 at its spawn with the leaf blower kid
    // shown.
    Game g = Play("join", "wait 0.1");
    Assert.True(g.players[0].transform.Find("KidLeafBlower").gameObject.activeSelf);
    Near(new Vector3(2, 1, 0), g.players[0].transform.position);
    g.Do("join");
    g.Do("wait 0.02");
    // The tools and Movement are only checked after the second join.
    Assert.True(g.players[0].GetComponent<LeafBlower>().enabled);
    Assert.True(g.players[1].GetComponent<Vacuum>().enabled);
    Assert.All(g.players, p => Assert.True(p.GetComponent<Movement>().enabled));
    Assert.True(g.players[1].transform.Find("KidDustSucker").gameObject.activeSelf);
    Near(new Vector3(0, 1, 0), g.players[1].transform.position);
    // Two joins typed before any frame still give the same two spawns.
    g = Play("join", "join", "wait 0.1");
    Assert.True(g.players[0].transform.Find("KidLeafBlower").gameObject.activeSelf);
    Near(new Vector3(2, 1, 0), g.players[0].transform.position);
    Near(new Vector3(0, 1, 0), g.players[1].transform.position);
  }

  [Fact]
  public void PlayerRuns()
  {
    // 0.2 s is ten frames of input; starting from spawn x 2, the player must pass x 2.3.
    Game g = Both("1 Move 1", "wait 0.2");
    Assert.True(Velocity(g.players[0]).x > 2);
    Assert.True(g.players[0].transform.position.x > 2.3f);
  }

  [Fact]
  public void PlayerJumpsAndLands()
  {
    // Jump held for 0.1 s, then released: airborne above y 1.5 with air drag, and after 1 s back
    // on the floor at the spawn with ground drag and no sideways drift.
    Game g = Both("1 Jump 1", "wait 0.1", "1 Jump 0", "wait 0.1");
    Movement m = g.players[0].GetComponent<Movement>();
    Assert.True(g.players[0].transform.position.y > 1.5f);
    Assert.False(m.groundCheck.isGrounded);
    Assert.Equal(m.airDrag, m.rb.drag);
    g.Do("wait 1");
    Assert.True(m.groundCheck.isGrounded);
    Assert.Equal(m.groundDrag, m.rb.drag);
    Near(new Vector3(2, 1, 0), g.players[0].transform.position);
    // After a direct load of Level2, a fresh press must still give a jump.
    UnityEngine.SceneManagement.SceneManager.LoadScene("Level2");
    Put(g.players[0], 9, 1);
    g.Do("wait 0.5");
    g.Do("1 Jump 0");
    g.Do("1 Jump 1");
    g.Do("wait 0.1");
    Assert.True(g.players[0].transform.position.y > 1.5f);
  }

  [Fact]
  public void RestartReturnsToTheLevelStart()
  {
    // Restart returns player 1 to its first spawn with zero velocity.
    Game g = Both("1 Move 1", "wait 0.3", "1 Restart 1", "wait 0.1");
    Near(new Vector3(2, 1, 0), g.players[0].transform.position);
    Near(Vector3.zero, Velocity(g.players[0]));
    Put(g.players[0], 20, 1);
    Put(g.players[1], 18.5f, 1);
    // Restart 0 releases the button before the next press; once both players' stay at the finish
    // has loaded the next level, Restart puts player 1 at (0, 1, 0) instead.
    g.Do("1 Restart 0");
    g.Do("wait 2");
    g.Do("1 Restart 1");
    g.Do("wait 0.1");
    Near(new Vector3(0, 1, 0), g.players[0].transform.position);
  }

  [Fact]
  public void FacingAnimationAndAim()
  {
    Game g = Both("2 Move -1", "wait 0.3");
    Movement m = g.players[1].GetComponent<Movement>();
    // Walking left turns the dust sucker mesh to yaw 180; aiming at (0.6, 0.8), a unit vector,
    // turns it back to 0 and points the spine's right axis along the aim.
    Assert.Equal(180, m.DSMesh.transform.eulerAngles.y, 2);
    Assert.True(m.DSAnim.GetBool("Running"));
    Assert.False(m.DSAnim.GetBool("Jumping"));
    g.Do("2 ShootDirection 0.6 0.8");
    g.Do("wait 0.3");
    Assert.Equal(0, m.DSMesh.transform.eulerAngles.y, 2);
    Near(new Vector3(0.6f, 0.8f, 0), m.DSSpine.transform.rotation * Vector3.right);
  }

  [Fact]
  public void LeafBlowerPushesTheCrate()
  {
    // From x 2, facing right, the blower must push the crate from 4.5 past 5; after release the
    // volume must fall.
    Game g = Both("1 Shoot 1", "wait 0.2");
    LeafBlower blower = g.players[0].GetComponent<LeafBlower>();
    Assert.True(blower.pS.particleCount > 0);
    float volume = blower.audioSource.volume;
    Assert.True(volume > 0 && blower.audioSource.isPlaying);
    Assert.True(g.crate.transform.position.x > 5);
    g.Do("1 Shoot 0");
    g.Do("wait 0.1");
    Assert.True(blower.audioSource.volume < volume);
  }

  [Fact]
  public void VacuumPullsTheCrate()
  {
    Game g = Both();
    // The crate sits left of player 2 at x 0; aiming left and shooting must pull it toward the
    // player, past x -2.3.
    Put(g.crate, -2.5f, 0.5f);
    g.Do("2 ShootDirection -1 0");
    g.Do("2 Shoot 1");
    g.Do("wait 0.1");
    Vacuum vacuum = g.players[1].GetComponent<Vacuum>();
    Assert.True(vacuum.pS.particleCount > 0 && vacuum.audioSource.volume > 0);
    Assert.True(g.crate.transform.position.x > -2.3f);
  }

  [Fact]
  public void CrateOnTheButtonRaisesTheDoor()
  {
    Game g = Play();
    // A crate at x 9 lies on the button at x 8 to 10, and the door rises from 1.5 to 4.5; at x 6
    // the crate spans 5.5 to 6.5, off the button, and the door is back at 1.5.
    Put(g.crate, 9, 0.5f);
    g.Do("wait 0.5");
    Assert.True(g.button.anim.GetBool("Pressed"));
    Assert.Equal(4.5f, g.door.transform.position.y, 3);
    Put(g.crate, 6, 0.5f);
    g.Do("wait 0.5");
    Assert.False(g.button.anim.GetBool("Pressed"));
    Assert.Equal(1.5f, g.door.transform.position.y, 3);
  }

  [Fact]
  public void BearTrapCatchesAndReopens()
  {
    // Player 2 walks left from x 0 onto the trap at x -3.5 to -2.5; it closes, plays its clip, and
    // the player is expected back near x 0. A second later the trap is open.
    Game g = Both("2 Move -1", "wait 0.5", "2 Move 0");
    Assert.True(g.trap.animator.GetBool("Closed"));
    Assert.Same(g.trap.clip, g.trap.audioSource.clip);
    Assert.True(g.players[1].transform.position.x > -1);
    g.Do("wait 1");
    Assert.False(g.trap.animator.GetBool("Closed"));
  }

  [Fact]
  public void FallingOffMovesThePlayerBack()
  {
    Game g = Play("join", "wait 0.1");
    // x -8 is past the floor's left end at -6; within 2 s the player falls into the trigger below
    // and is sent to (1, 1, 0).
    Put(g.players[0], -8, 1);
    g.Do("wait 2");
    Near(new Vector3(1, 1, 0), g.players[0].transform.position);
  }

  [Fact]
  public void BothAtTheFinishLoadTheNextLevel()
  {
    Game g = Both();
    Put(g.players[0], 20, 1);
    g.Do("wait 0.5");
    // One player alone at the finish does not start the transition.
    Assert.False(g.finish.transitionAnim.GetBool("end"));
    // At x 18.5 the player spans 18 to 19, overlapping the finish from 18.
    Put(g.players[1], 18.5f, 1);
    g.Do("wait 0.1");
    Assert.True(g.finish.transitionAnim.GetBool("end"));
    g.Do("wait 1.5");
    Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.sceneName);
    // In Level2 the players stand at (0, 1, 0) and (2, 1, 0), the other way round from their
    // Level1 spawns.
    Near(new Vector3(0, 1, 0), g.players[0].transform.position);
    Near(new Vector3(2, 1, 0), g.players[1].transform.position);
    // Both players must survive the load, which the bool conversion reports.
    Assert.All(g.players, p => Assert.True(p));
  }

  [Fact]
  public void CameraFollowsBothPlayers()
  {
    Game g = Both("wait 3");
    // After 3 s the camera's x settles at 1, midway between the players at x 2 and 0.
    Near(new Vector3(1, 4.8f, -12.4f), g.cameraObject.transform.position);
    Put(g.players[0], 20, 1);
    Put(g.players[1], 18.5f, 1);
    g.Do("wait 2");
    Assert.Equal(g.players.Select(p => p.transform), g.cameraObject.GetComponent<CameraController>().targets);
  }

  [Fact]
  public void StickDeadZoneAndMaxSpeed()
  {
    Game g = Both("1 Move 0.3", "wait 0.2");
    // A stick push of 0.3 must leave player 1 at its spawn.
    Near(new Vector3(2, 1, 0), g.players[0].transform.position);
    // 7 is above maxSpeed 6; one frame of full input must not raise it past 6.5.
    g.players[0].GetComponent<Rigidbody>().velocity = new Vector3(7, 0, 0);
    g.Do("1 Move 1");
    g.Do("wait 0.02");
    Assert.True(Velocity(g.players[0]).x < 6.5f);
  }

  [Fact]
  public void NoJumpInTheAirOrBeforeTheDelay()
  {
    // Pressing jump again while in the air must not jump: the player is still falling.
    Game g = Both("1 Jump 1", "wait 0.5", "1 Jump 0", "1 Jump 1", "wait 0.02");
    Assert.True(Velocity(g.players[0]).y < 0);
    g = Both("1 Jump 1", "wait 0.1");
    // Put back on the floor while jump is held: no jump during the first 0.2 s, one within the
    // next 0.2 s.
    Put(g.players[0], 2, 1);
    g.Do("wait 0.2");
    Assert.True(g.players[0].transform.position.y < 1.1f);
    g.Do("wait 0.2");
    Assert.True(g.players[0].transform.position.y > 1.3f);
  }

  [Fact]
  public void GroundCheckCountsOnlyTheGroundLayer()
  {
    Game g = Both();
    // At y 2 the player's bottom rests on the crate's top at y 1, yet the crate is not on the
    // ground layer, so it is not grounded.
    Put(g.players[0], 4.5f, 2);
    g.Do("wait 0.2");
    Assert.Equal(2, g.players[0].transform.position.y, 2);
    Assert.False(g.players[0].GetComponent<Movement>().groundCheck.isGrounded);
  }

  [Fact]
  public void VacuumDoesNothingInTheAir()
  {
    // Player 2 is in the air, so the vacuum emits nothing and the crate stays put.
    Game g = Both("2 Jump 1", "wait 0.1");
    Put(g.crate, -2.5f, 0.5f);
    g.Do("2 ShootDirection -1 0");
    g.Do("2 Shoot 1");
    g.Do("wait 0.1");
    Assert.Equal(0, g.players[1].GetComponent<Vacuum>().pS.particleCount);
    Assert.Equal(-2.5f, g.crate.transform.position.x, 3);
  }

  [Fact]
  public void BlowerReachesOnlyMaxDistanceAndOnlyRigidbodies()
  {
    Game g = Both();
    // At x 6.1 the crate is beyond the blower's reach from x 2.
    Put(g.crate, 6.1f, 0.5f);
    g.Do("1 Shoot 1");
    g.Do("wait 0.2");
    Assert.Equal(6.1f, g.crate.transform.position.x, 3);
    // The door at x 13.5 to 14.5 stands between the player at 12 and the crate at 15.2 and has no
    // Rigidbody; the crate must not move.
    Put(g.players[0], 12, 1);
    Put(g.crate, 15.2f, 0.5f);
    g.Do("wait 0.2");
    Assert.Equal(15.2f, g.crate.transform.position.x, 3);
  }

  [Fact]
  public void LevelFinishCountsOnlyPlayersAndOneLeavingStopsTheLoad()
  {
    Game g = Both();
    // A crate in the finish does not count as a player, and the two players are never inside at
    // the same time, so no load starts.
    Put(g.crate, 21.5f, 0.5f);
    Put(g.players[0], 19, 1);
    g.Do("wait 2");
    Put(g.players[0], 10, 1);
    g.Do("wait 0.1");
    Put(g.players[1], 19, 1);
    g.Do("wait 2");
    Assert.False(g.finish.transitionAnim.GetBool("end"));
    Assert.Equal("Level1", UnityEngine.SceneManagement.SceneManager.sceneName);
  }

  [Fact]
  public void CameraWithOneTargetCentresOnIt()
  {
    Game g = Play("join");
    // This is the camera's own controller; with one target at (2, 1, 0) and offset (0, 4, -12),
    // the camera must come to (2, 5, -12).
    g.joinPanel.cameraController.targets.Add(g.players[0].transform);
    g.Do("wait 5");
    Near(new Vector3(2, 5, -12), g.cameraObject.transform.position);
  }
}
