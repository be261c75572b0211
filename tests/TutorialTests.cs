/*
 * Drives whole game sessions through a Host with script-like command strings (click, dclick, drag,
 * scroll, wait, key, type, screen, use, device) and checks the tutorial steps, the pause menu,
 * camera control, planet labels and the FPS text. Each Do call returns the same Host, so commands
 * chain and the result is read straight after with Shows, Get, Find or Planet. On runs a lambda
 * and hands back its return value, which lets a test read engine statics such as Camera.main or
 * set Random.seed there. Every command acts on the state the earlier ones left, so the order of
 * the strings matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // Menu to the tutorial's select step (turn and zoom done), where every control but sending is on.
    static readonly string[] ToSelectStep =
    {
        "click Start", "click Tutorial", "wait 1", "click Continue...", "click Continue...", "click Continue...",
        "drag 1000 0", "click Continue...", "scroll 30", "click Continue..."
    };

    // Each tutorial step completes by the action it asks, planets appear step by step, Escape skips a window, pause only without a window.
    [Fact]
    public void TutorialStepsCompleteByTheirActions()
    {
        // Starting the tutorial from the menu must land on scene index 2.
        Host host = Play.Menu().Do("click Start", "click Tutorial", "wait 1");
        Assert.Equal(2, host.Current.Level);
        TutorialManager tutorial = host.Get<TutorialManager>("TutorialManager");
        string[] texts =
        {
            tutorial.s_Welcome, tutorial.s_Task, tutorial.s_Swipe, tutorial.s_Pinch, tutorial.s_Select1, tutorial.s_Conquer1,
            tutorial.s_Select2, tutorial.s_Unselect, tutorial.s_Conquer2, tutorial.s_ConquerPlayer, tutorial.s_Complete
        };
        // Indexed like texts: steps 0 and 1 need nothing but closing their window, and each dclick
        // is followed by wait 5 so the sent units arrive before the next check.
        string[][] actions =
        {
            new string[0], new string[0], new[] { "drag 1000 0" }, new[] { "scroll 30" }, new[] { "click Planet0" },
            new[] { "dclick Planet1", "wait 5" }, new[] { "click Planet0", "click Planet1" }, new[] { "click Planet0", "click Planet1" },
            new[] { "click Planet0", "dclick Planet2", "wait 5" }, new[] { "click Planet0", "dclick Planet3", "wait 5" }
        };
        // For each step, the planet that must be absent before its actions and present after them;
        // for example, clicking Planet0 at step 4 reveals Planet1.
        string[] appears = { null, null, null, null, "Planet1", null, null, "Planet2", "Planet3", null };
        for (int step = 0; step < 10; step++)
        {
            Assert.True(host.Shows(texts[step]));
            // At step 2 the window is still open, so the pause button must not open the pause
            // menu.
            if (step == 2) Assert.False(host.Do("click PauseButton").Shows("Continue"));
            // Step 1 is closed with Escape rather than Continue... to prove that Escape skips a
            // window.
            host.Do(step == 1 ? "key Escape" : "click Continue...");
            Assert.False(host.Shows(texts[step]));
            // Only after steps 0 and 1 does the next window appear at once; from step 2 on, the
            // next window waits until the step's action is done.
            Assert.Equal(step < 2, host.Shows("Continue..."));
            if (step == 2)
            {
                // With no window open the pause menu does open, and its Continue (a different name
                // from Continue...) closes it again.
                Assert.True(host.Do("click PauseButton").Shows("Continue"));
                Assert.False(host.Do("click Continue").Shows("Continue"));
            }
            if (appears[step] != null) Assert.False(host.Shows(appears[step]));
            host.Do(actions[step]);
            if (appears[step] != null) Assert.True(host.Shows(appears[step]));
        }
        Assert.True(host.Shows(texts[10]));
        // Planet3 ends with owner 0, the same owner the earlier conquests give.
        Assert.Equal(0, host.Planet("Planet3").ownerID);
        Assert.Equal(1, host.Do("click Back to Menu").Current.Level);
    }

    // The pause button opens the menu; Continue closes it, Escape toggles it in a game, the host's ShowButton shows
    // the button alone, Leave reloads, Menu loads the menu, Exit quits.
    [Fact]
    public void PauseMenuContinueEscapeLeaveMenuAndExit()
    {
        Host host = Play.Hosting(1).Do("wait 6", "click PauseButton");
        Assert.All(new[] { "Continue", "Menu", "Leave", "Exit" }, name => Assert.True(host.Shows(name)));
        // While the pause menu is open, its button is hidden.
        Assert.False(host.Shows("PauseButton"));
        Assert.False(host.Do("click Continue").Shows("Continue"));
        Assert.True(host.Shows("PauseButton"));
        Assert.True(host.Do("key Escape").Shows("Continue"));
        Assert.False(host.Do("key Escape").Shows("Continue"));
        // The lambda returns 0 only because On hands back a value.
        host.On(1, () => { host.Get<PauseScript>("PauseScript").networkView.RPC("ShowButton", RPCMode.All); return 0; });
        Assert.True(host.Shows("PauseButton"));
        Assert.False(host.Shows("Continue"));

        host.Do("click PauseButton", "click Leave");
        // Leave must reload into scene 4, whose screen offers b_createServer; the chain below
        // starts a new server from it before returning to the menu.
        Assert.Equal(4, host.Current.Level);
        Assert.True(host.Shows("b_createServer"));
        host.Do("click b_createServer", "click l_textField", "type Alpha", "click b_left", "click b_startServer", "wait 6", "click PauseButton", "click Menu");
        Assert.Equal(1, host.Current.Level);

        host.Do("click Start", "click Tutorial", "wait 1", "click Continue...", "click Continue...", "click Continue...", "click PauseButton", "click Exit");
        Assert.False(host.Current.Running);
    }

    // The camera spins while controls are off; drag/swipe orbits, wheel/pinch zooms, click/tap selects and double click/tap sends.
    [Fact]
    public void CameraSpinsOrbitsZoomsOnDesktopAndPhone()
    {
        // One host runs both passes, the second switched to a phone so that swipe, pinch and tap
        // input are exercised.
        var host = new Host();
        foreach (string device in new[] { "use 1", "device phone" })
        {
            bool phone = device == "device phone";
            host.Do(device, "wait 12", "click Start", "click Tutorial", "wait 1");
            CameraControl camera = host.Get<CameraControl>("CameraControl");
            TutorialManager tutorial = host.Get<TutorialManager>("TutorialManager");
            Quaternion rotation = camera.GetNextCameraRotation();
            host.Do("wait 1");
            // Before any control is on, the camera must turn more than 5 degrees in one second
            // with no input.
            Assert.True(Quaternion.Angle(rotation, camera.GetNextCameraRotation()) > 5);

            host.Do("click Continue...", "click Continue...", "click Continue...");
            rotation = camera.GetNextCameraRotation();
            string swipe = "drag 300 0";
            host.Do(swipe, "wait 1");
            Assert.True(Quaternion.Angle(rotation, camera.GetNextCameraRotation()) > 20);
            Assert.False(host.Shows(tutorial.s_Pinch));
            // One swipe is not enough to finish the step; the pinch text appears only after four.
            Assert.True(host.Do(swipe, "wait 1", swipe, "wait 1", swipe).Shows(tutorial.s_Pinch));

            float z = camera.GetNextCameraPosition().z;
            // The phone pass uses larger scroll amounts for the same checks.
            host.Do("click Continue...", phone ? "scroll 8" : "scroll 5");
            // Camera z is negative (-20 nearest, -100 farthest), so a rise of more than 5 means
            // zooming in.
            Assert.True(camera.GetNextCameraPosition().z > z + 5);
            Assert.True(host.Do(phone ? "scroll 40" : "scroll 30").Shows(tutorial.s_Select1));

            int units = host.Do("click Continue...", "click Planet0").Planet("Planet0").unitsCount;
            Assert.NotNull(host.Find("Planet0_selected"));
            // Sending must take at least half the units; with 10 units, at most 6 may stay on
            // Planet0.
            Assert.True(host.Do("click Continue...", "dclick Planet1").Planet("Planet0").unitsCount <= units / 2 + 1);
            Assert.Equal(0, host.Do("wait 5").Planet("Planet1").ownerID);
        }
    }

    // Unit labels show the count below each planet and face the camera; the selection marker shakes; FPS text and its scaler.
    [Fact]
    public void LabelsMarkerFpsAndTextScaler()
    {
        Host host = Play.Menu().Do(ToSelectStep);
        // A fixed seed makes the shake of the selection marker repeatable.
        host.On(1, () => Random.seed = 1);
        Transform sprite = host.Do("click Planet0").Find("Planet0_selected").transform.GetComponentInChildren<Shake>().transform;
        Vector3 centre = host.Find("Planet0").transform.position;
        var positions = new List<Vector3>();
        for (int i = 0; i < 10; i++)
        {
            host.Do("wait 0.2");
            positions.Add(sprite.position);
        }
        // At least 6 distinct samples out of 10 show the marker moving, yet each stays within 2.5
        // of the planet's centre.
        Assert.True(positions.Distinct().Count() > 5);
        Assert.All(positions, p => Assert.True(Vector3.Distance(p, centre) <= 2.5f));
        Assert.Equal(2, host.On(1, () =>
        {
            Vector3 eye = Camera.main.transform.position;
            GameObject[] planets = GameObject.FindGameObjectsWithTag("Planet");
            foreach (GameObject planet in planets)
            {
                TextMesh label = planet.transform.GetComponentInChildren<TextMesh>();
                Assert.Equal(planet.GetComponent<PlanetProperties>().unitsCount.ToString(), label.text);
                // The label sits 5 below the planet, and a negative dot between its forward axis
                // and the direction to the eye means it faces away from the camera.
                Assert.True(Vector3.Distance(planet.transform.position - 5 * Vector3.up, label.transform.position) < 0.01f);
                Assert.True(Vector3.Dot(label.transform.rotation * Vector3.forward, eye - label.transform.position) < 0);
            }
            // The count is returned so that the outer check can require exactly two planets at
            // this step.
            return planets.Length;
        }));

        host = Play.Menu().Do("click Start", "click Multiplayer", "wait 1");
        // The text reads 60.00 because the stub's frame time is fixed at one sixtieth of a second.
        Assert.True(host.Shows("FPS: 60.00"));
        host.Do("screen 1280 960");
        Assert.Equal(new Vector2(20, -20), host.Get<GUIText>("FPS").pixelOffset);
        Assert.Equal(28, host.Get<GUIText>("FPS").fontSize);
    }

    // CameraControl holds the zoom within 20..100 and the pitch within maxAngle 25 of level.
    [Fact]
    public void CameraZoomAndPitchStayClamped()
    {
        Host host = Play.Menu().Do(ToSelectStep);
        CameraControl camera = host.Get<CameraControl>("CameraControl");
        var zooms = new List<float>();
        var pitches = new List<float>();
        // Six scrolls each way overshoot both zoom limits, so the max and min must sit exactly on
        // -20 and -100.
        foreach (string scroll in new[] { "scroll 40", "scroll -40" })
            for (int i = 0; i < 6; i++)
            {
                host.Do(scroll);
                zooms.Add(camera.GetNextCameraPosition().z);
            }
        foreach (string drag in new[] { "drag 0 200", "drag 0 -200" })
            for (int i = 0; i < 4; i++)
            {
                host.Do(drag, "wait 1");
                pitches.Add(camera.GetNextCameraRotation().eulerAngles.x);
            }
        Assert.Equal(-20, zooms.Max());
        Assert.Equal(-100, zooms.Min());
        // eulerAngles gives 0..360, so a pitch of -25 shows as 335; every value must lie within
        // the limits either side of level.
        Assert.All(pitches, x => Assert.True(x <= 25.01f || x >= 334.99f));
        // Both pitch limits must actually be reached, not merely respected.
        Assert.Contains(pitches, x => x > 24 && x < 26);
        Assert.Contains(pitches, x => x > 334 && x < 336);
    }
}
