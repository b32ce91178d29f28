// The game played on the NewYork scene as the start lays it out.
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NewYorkTests
{
    /// <summary>
    /// Picked once for the whole class, so every test's proxy setting and the listener in the
    /// CheckInternet test use the same port.
    /// </summary>
    static readonly int ProxyPort = FreePort();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test begins with Start, which reloads
    /// the scene. Static values such as Time.frameCount and Time.time carry over between tests.
    /// </summary>
    public NewYorkTests()
    {
        // CheckInternet's GET goes to a proxy on loopback, never outside this machine.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ProxyPort);
        // The proxy is set before Start, so HttpClient instances created during the scene's frames
        // pick it up.
        NewYork.Start();
    }

    static int State => NewYork.Player.GetComponent<Movement_Script>().GameState;
    /// <summary>
    /// This is the quaternion's z component, not degrees. For a turn about z alone it is the sine
    /// of half the angle, so 0.01 is about 1.15 degrees.
    /// </summary>
    static float Lean => NewYork.Player.transform.rotation.z;
    static Vector3 Where => NewYork.Player.transform.position;

    /// <summary>
    /// until is checked before each command, and command is called afresh each time so it can react
    /// to the game state. After 3000 commands the test fails.
    /// </summary>
    static void Play(Func<bool> until, Func<string> command)
    {
        for (int i = 0; !until(); i++)
        {
            Assert.True(i < 3000, "never came");
            NewYork.Play(command());
        }
    }

    static void Wait(Func<bool> until) => Play(until, () => "wait 1");

    // Turns the player back whenever it leans, and presses the rest area's continue button.
    static void Balance(Func<bool> until) => Play(until, () => NewYork.ContinueButton.activeSelf ? "continue" : Lean > 0.01f ? "right 1" : Lean < -0.01f ? "left 1" : "wait 1");

    static void ReachRope()
    {
        NewYork.Play("tap");
        Wait(() => State == 2);
    }

    /// <summary>
    /// Redirects Console for the rest of the test. MonoBehaviour.print writes there, so the
    /// scripts' prints are captured.
    /// </summary>
    static StringWriter Printed()
    {
        StringWriter printed = new();
        Console.SetOut(printed);
        return printed;
    }

    [Fact]
    public void TapStartsTheGame()
    {
        NewYork.Play("tap");
        // Checked before any Status call, since Status would stop the sounds.
        Assert.True(NewYork.Sounds[0].isPlaying && NewYork.Sounds[4].isPlaying);
        Assert.Equal(1, State);
        Assert.Null(GameObject.Find("TouchTutorial"));
    }

    [Fact]
    public void WalksForwardUntilTheRopeStartsTheAttacks()
    {
        NewYork.Play("tap");
        NewYork.Play("wait 10");
        Assert.Equal(0.3f, Where.z, 3);
        Wait(() => State == 2);
        NewYork.Play("wait 30");
        Assert.NotEqual(0, Lean);
    }

    [Fact]
    public void JoysticksTurnBackAndThePlayerWalksOnlyUpright()
    {
        ReachRope();
        NewYork.Play("wait 20");
        float lean = Lean, z = Where.z;
        NewYork.Play(lean > 0 ? "right 1" : "left 1");
        // The asin of z is half the angle in radians, so multiplying by 360/π gives degrees. One
        // frame on a joystick must turn the player back by 2.19 to 3.01 degrees.
        Assert.InRange(Math.Abs(Math.Asin(lean) - Math.Asin(Lean)) * 360 / Math.PI, 2.19, 3.01);
        Balance(() => Where.z > z + 3);
        Assert.True(NewYork.Sounds[1].isPlaying && NewYork.Sounds[1].time > 0);

        // Leaning, it stays where it is, and the pushes lean it further.
        NewYork.Play(Lean > 0 ? "left 2" : "right 2");
        // Clears the sound flags, so the check below sees only sounds started during the wait.
        NewYork.Status();
        (lean, z) = (Lean, Where.z);
        NewYork.Play("wait 5");
        // An exact check: the position must not change at all while the player leans.
        Assert.Equal(z, Where.z);
        Assert.False(NewYork.Sounds[1].isPlaying);
        Assert.True(Math.Abs(Lean) > Math.Abs(lean));
    }

    [Fact]
    public void LeaningTooFarFallsAndRestarts()
    {
        ReachRope();
        // Clears the tap's sounds, so sound 3 below must start during the fall.
        NewYork.Status();
        Wait(() => State == 3);
        Assert.True(NewYork.Sounds[3].isPlaying);
        Assert.False(NewYork.Player.GetComponent<Rigidbody>().isKinematic);
        // Exactly one of the two fall colliders is switched off.
        Assert.Single(new[] { "RightFall", "LeftFall" }, name => !GameObject.Find(name).GetComponent<BoxCollider>().enabled);
        GameObject fallen = NewYork.Player;
        Wait(() => NewYork.Sounds[2].isPlaying);
        // The player's box spans y to y + 2. It first meets DyingSoundZone's y 2 to 6 when y drops
        // below 6, and stops overlapping once y falls below 0.
        Assert.InRange(Where.y, 0, 6);
        // Layout assigns a new Player when the scene reloads.
        Wait(() => NewYork.Player != fallen);
        Assert.Equal(0, State);
        Assert.Equal(10, Where.y);
    }

    [Fact]
    public void RestAreaStopsUntilContinue()
    {
        StringWriter printed = Printed();
        ReachRope();
        Balance(() => State == 0);
        Assert.True(NewYork.ContinueButton.activeSelf);
        Assert.Contains("Video is SHown Here", printed.ToString());
        NewYork.Play("continue");
        Assert.False(NewYork.ContinueButton.activeSelf);
        Assert.Equal(1, State);
        Wait(() => State == 2);
        Assert.Null(GameObject.Find("RestArea"));
    }

    [Fact]
    public void ReachingTheGoalWinsAndRestarts()
    {
        ReachRope();
        List<string> shown = new();
        Balance(() =>
        {
            shown.Add(NewYork.DistanceText.text);
            return State == 10;
        });
        // Distinct keeps the first-seen order, so the text must count down from 40 to 1 and then
        // go blank, with no other values.
        Assert.Equal(Enumerable.Range(1, 40).Reverse().Select(d => d.ToString()).Append(""), shown.Distinct());
        Assert.False(NewYork.DistanceText.GetComponent<Distance_Script>().enabled);
        NewYork.Status();
        Wait(() => State == 11);
        Assert.True(NewYork.Sounds[4].isPlaying && NewYork.YouWinButton.activeSelf);
        // With timeScale 0 each Step adds no time, though frames still advance.
        Assert.Equal(0, Time.timeScale);
        GameObject winner = NewYork.Player;
        NewYork.Play("restart");
        Assert.NotSame(winner, NewYork.Player);
        Assert.Equal(0, State);
    }

    [Fact]
    public void EscapePausesOnlyOnTheRope()
    {
        StringWriter printed = Printed();
        NewYork.Play("esc");
        Assert.False(NewYork.PauseMenu.activeSelf);
        ReachRope();
        NewYork.Play("esc");
        Assert.True(NewYork.PauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        NewYork.Play("esc");
        Assert.False(NewYork.PauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Splitting at the final newline leaves an empty last piece, which SkipLast drops. The
        // output must be exactly those two prints.
        Assert.Equal("paused Unpaused", string.Join(" ", printed.ToString().Split(Environment.NewLine).SkipLast(1)));
    }

    [Fact]
    public void CameraFollowsUntilThePlayerFalls()
    {
        Transform camera = GameObject.Find("Main Camera").transform;
        // The offset is -6 at layout: camera z -6 against the player's z 0.
        float offset = camera.position.z - Where.z;
        ReachRope();
        Assert.Equal(offset, camera.position.z - Where.z, 4);
        Wait(() => State == 3);
        Vector3 stopped = camera.position;
        NewYork.Play("wait 10");
        // Vector3 is a struct, so Equal compares its three fields.
        Assert.Equal(stopped, camera.position);
    }

    [Fact]
    public void AngleTextShowsRotationZ()
    {
        ReachRope();
        NewYork.Play("left 2");
        Assert.NotEqual("0.00", NewYork.AngleText.text);
        Assert.Equal(Lean.ToString("F2"), NewYork.AngleText.text);
    }

    [Theory]
    [InlineData("Birds", -1, 0)]
    [InlineData("Balloons", 0, 1)]
    public void FlocksShowAndMoveUntilAnObstacleDestroysThem(string name, float toX, float toY)
    {
        Transform flock = GameObject.Find(name).transform;
        Vector3 start = flock.position;
        ReachRope();
        // Child 1 must start hidden and show only later, while the player is on the rope.
        Assert.False(flock.GetChild(1).gameObject.activeSelf);
        Balance(() => flock.GetChild(1).gameObject.activeSelf);
        Balance(() => GameObject.Find(name) == null);
        Vector3 moved = flock.position - start;
        // The flock's trigger first overlaps its ObstacleDestroy box once it has moved just over
        // 2.5. The Birds' left edge at x -1 must pass -3.5, and the Balloons' top at y 13 must
        // pass 15.5.
        Assert.InRange(moved.x * toX + moved.y * toY, 2.4f, 3);
    }

    [Fact]
    public void PeopleNearbyWatchThePlayer()
    {
        AssertWatching(0);
        ReachRope();
        Balance(() => Where.z > 25);
        AssertWatching(40);
    }

    static void AssertWatching(float fromZ)
    {
        GameObject[] watching = GameObject.FindGameObjectsWithTag("People");
        Assert.Equal(2, watching.Length);
        foreach (GameObject person in watching)
        {
            // A zero cross product in the x-z plane means look points along the line to the
            // player. A positive dot product means it points toward the player, not away.
            Vector3 look = person.transform.rotation * Vector3.forward, to = Where - person.transform.position;
            // The first pair stands at z 2 and 5, within 0 to 5, and the last pair at z 40 and 44,
            // within 40 to 45.
            Assert.InRange(person.transform.position.z, fromZ, fromZ + 5);
            Assert.Equal(0, look.x * to.z - look.z * to.x, 4);
            Assert.True(look.x * to.x + look.z * to.z > 0);
        }
    }

    [Fact]
    public void CheckInternetFollowsTheAnswerAndOutlivesSceneLoads()
    {
        CheckInternet check = GameObject.Find("CheckInternet").GetComponent<CheckInternet>();
        TcpListener server = new(IPAddress.Loopback, ProxyPort);
        server.Start();
        // Answers every connection on the proxy port with an empty 200, so CheckInternet's request
        // succeeds. After Stop, connections are refused and the request fails.
        Task.Run(() =>
        {
            while (true)
            {
                using (Socket client = server.AcceptSocket())
                {
                    client.Receive(new byte[4096]);
                    client.Send("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8);
                }
            }
        });
        // Sleeping lets real time pass so the asynchronous GET can finish. A coroutine waiting on
        // a WWW resumes only once isDone is set.
        Func<string> slowly = () =>
        {
            Thread.Sleep(2);
            return "wait 1";
        };
        Play(() => check.WifiConnected, slowly);
        // The load is applied at the start of the next Step, which kills only root objects that
        // are not marked kept.
        SceneManager.LoadScene("NewYork");
        NewYork.Play("wait 1");
        Assert.Same(check.gameObject, GameObject.Find("CheckInternet"));
        Assert.True(check.WifiConnected);
        server.Stop();
        Play(() => !check.WifiConnected, slowly);
    }

    static int FreePort()
    {
        // Port 0 lets the system choose a free port. The probe is stopped at once so the port can
        // be bound again later.
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
