/*
 * xUnit facts that drive the crab scripts on the stub engine and check what each feature does over
 * counted frames. xUnit gives each fact its own instance, so the field initializer builds a new
 * Game, which resets the static engine, objects and time. Frames default to 0.02 s; facts that
 * pass 1 as Run's second argument step whole seconds, each running 50 physics steps. Because the
 * engine state is static, the facts rely on xUnit running the tests of one class one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    Game game = new Game();

    [Fact]
    public void MovementWalksTurnsAndStops()
    {
        var movement = game.controls.Paguro.Movement;
        movement.Raise(new Vector2(0, 1));
        // 50 frames of 0.02 s are one second, so speed 2 carries the crab 2 units along z.
        Engine.Run(50);
        Assert.Equal(2, game.crab.transform.position.z, 3);
        Assert.Equal((1f, true), (game.anim.GetFloat("speed"), game.sand.isPlaying));
        // One second of sideways input at rotationSpeed 90 is a quarter turn: forward ends near
        // (1, 0, 0) while z stays 2, so the crab turns rather than walking on.
        movement.Raise(new Vector2(1, 0));
        Engine.Run(50);
        Assert.Equal(1, game.crab.transform.forward.x, 3);
        Assert.Equal(2, game.crab.transform.position.z, 3);
        movement.Raise(Vector2.zero);
        // No frame runs after the zero input, so these values are checked as the Raise call left
        // them.
        Assert.Equal((0f, false, false), (game.anim.GetFloat("speed"), game.sand.isPlaying, Cursor.visible));
    }

    [Fact]
    public void HungerFallsEachPhysicsStepThenHealth()
    {
        var player = game.player;
        // The maxima come from maxHealth 10 and maxHungry 1, set in Game.
        Assert.Equal((10f, 1f, 10f), (player.heathBar.maxValue, player.hungryBar.maxValue, player.health));
        Engine.Run(50);
        // 51 physics steps (one in the constructor's frame and fifty here) at 0.002 each take
        // hunger from 1 to 0.898.
        Assert.Equal(0.898f, player.hungry, 3);
        Assert.Equal((10f, player.hungry), (player.health, player.hungryBar.value));
        // 0.01 lasts about five steps; the rest of the 50 cost 0.002 health each, about 10 - 0.09
        // = 9.91.
        player.hungry = 0.01f;
        Engine.Run(50);
        Assert.InRange(player.hungry, -0.002f, 0);
        Assert.Equal(9.91f, player.health, 2);
        Assert.Equal(player.health, player.heathBar.value);
    }

    [Fact]
    public void EatingAlgaFillsHungerUpToItsCapAndGrowsTheCrab()
    {
        var player = game.player;
        var alga = game.Alga();
        // A touch without the Use press eats nothing, so size stays 1.
        game.crab.SendMessage("OnTriggerStay", alga);
        Assert.Equal(1, player.size);
        player.hungry = 0.5f;
        game.Use(alga);
        // 0.5 + 0.3 from the alga, less one 0.002 step in the frame Use runs, gives 0.798.
        Assert.Equal(0.798f, player.hungry, 3);
        Assert.Equal(2, player.size);
        Assert.Equal(1.1f, game.crab.transform.localScale.y, 3);
        // The alga was destroyed at the end of that frame, and a destroyed object converts to
        // false.
        Assert.False(alga.gameObject);
        player.hungry = 0.9f;
        game.Use(game.Alga());
        // 0.9 + 0.3 is held at the cap of 1, then one step leaves 0.998.
        Assert.Equal(0.998f, player.hungry, 3);
    }

    [Fact]
    public void ShellsFitTheirSizeRangeOneAtATime()
    {
        // Size 6 is too big for the can: no shell, no alert, and the can stays in place.
        game.player.size = 6;
        var can = game.House(0);
        game.Use(can);
        Assert.False(game.player.has_house_on_ass || game.alert.gameObject.activeSelf);
        Assert.True(can.gameObject.activeSelf);
        // Size 1 is too small for the bottle, which shows the alert instead.
        game.player.size = 1;
        game.Use(game.House(2));
        Assert.True(game.alert.gameObject.activeSelf);
        Assert.False(game.player.has_house_on_ass);
        // The can fits size 1, and the root of its copy is destroyed once it is taken.
        game.Use(can);
        Assert.True(game.Shell("lattinacasa").activeSelf && game.player.has_house_on_ass);
        Assert.False(can.transform.parent.gameObject);
        // A second shell is refused while one is worn.
        game.Use(game.House(1));
        Assert.False(game.Shell("tappocasa").activeSelf);
    }

    [Fact]
    public void OutgrownShellIsDroppedAndABiggerOneTaken()
    {
        game.Use(game.House(0));
        // Each alga adds one size; the can is still worn at 5 and dropped at 6, after which a
        // bottle fits.
        while (game.player.size < 5)
            game.Use(game.Alga());
        Assert.True(game.Shell("lattinacasa").activeSelf);
        game.Use(game.Alga());
        Assert.Null(game.crab.transform.Find("lattinacasa"));
        game.Use(game.House(2));
        Assert.True(game.Shell("bottiglia1casa").activeSelf);
        while (game.player.size < 26)
            game.Use(game.Alga());
        // At size 26 a car fits, and only the car's shell is switched on.
        game.Use(game.House(9));
        Assert.True(game.Shell("Polizia").activeSelf);
        Assert.False(game.Shell("casablupivotGiusti").activeSelf);
    }

    [Fact]
    public void AlertHidesAfter100Frames()
    {
        // HideText first wakes in the first of these frames, since the alert was inactive until
        // now; the alert hides on the 100th.
        game.alert.gameObject.SetActive(true);
        Engine.Run(99);
        Assert.True(game.alert.gameObject.activeSelf);
        Engine.Run(1);
        Assert.False(game.alert.gameObject.activeSelf);
    }

    [Fact]
    public void FishSwimsAndTurnsToItsTargetThenPicksOneAtTheSameHeight()
    {
        var fish = game.fish;
        // Speed 1 for 50 frames moves the fish 1 along x, and rotationSpeed 2 turns it nearly to
        // face +x.
        fish.transform.position = new Vector3(0, 3, 0);
        fish.targetPosition = new Vector3(10, 3, 0);
        Engine.Run(50);
        Assert.Equal(1, fish.transform.position.x, 3);
        Assert.True(fish.transform.forward.x > 0.95f);
        // On reaching its target, the fish picks a new one at its own height of 3.
        fish.transform.position = fish.targetPosition;
        Engine.Run(1);
        Assert.NotEqual(10, fish.targetPosition.x);
        Assert.Equal(3, fish.targetPosition.y);
    }

    [Fact]
    public void KillerFishWaitsThenHuntsTheShellLessCrabUntilItBumpsIt()
    {
        var killer = game.killer;
        // With a shell on the crab, the killer swims at once.
        game.player.has_house_on_ass = true;
        var start = killer.transform.position;
        Engine.Run(1);
        Assert.NotEqual(start, killer.transform.position);
        game.player.has_house_on_ass = false;
        start = killer.transform.position;
        // Without a shell, the killer holds still for 1490 frames (29.8 s) and moves within the
        // next 20 (0.4 s).
        Engine.Run(1490);
        Assert.Equal(start, killer.transform.position);
        Engine.Run(20);
        Assert.NotEqual(start, killer.transform.position);
        // At its target, the killer retargets to the crab's position.
        killer.transform.position = killer.targetPosition;
        Engine.Run(2);
        Assert.Equal(game.crab.transform.position, killer.targetPosition);
        var health = game.player.health;
        // A bump with the crab costs the crab 1 health, and the fish stops being a killer.
        killer.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = game.crab });
        Assert.Equal(health - 1, game.player.health);
        Assert.False(killer.killer);
    }

    [Fact]
    public void AlgaeGrowBackOneAFrameUpToTheirCap()
    {
        // Twenty frames are enough to reach 8 algae, all at height 1.5.
        Engine.Run(20);
        var algae = GameObject.FindGameObjectsWithTag("Alghe");
        Assert.Equal(8, algae.Length);
        Assert.All(algae, a => Assert.Equal(1.5f, a.transform.position.y));
        // Destroy takes effect at the end of the next frame, so the count drops to 7; the frame
        // after grows one back.
        Object.Destroy(algae[0]);
        Engine.Run(1);
        Assert.Equal(7, GameObject.FindGameObjectsWithTag("Alghe").Length);
        Engine.Run(1);
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("Alghe").Length);
    }

    [Fact]
    public void LitterFallsEveryFiveSecondsUpTo21()
    {
        // Whole-second frames: none at 4.02 s, one at 5.02 s, two at 10.02 s, and at 210.02 s a
        // cap of 21, where one every 5 s would give 42.
        Engine.Run(4, 1);
        Assert.Empty(game.Litter());
        Engine.Run(1, 1);
        Assert.Single(game.Litter());
        Engine.Run(5, 1);
        Assert.Equal(2, game.Litter().Length);
        Engine.Run(200, 1);
        Assert.Equal(21, game.Litter().Length);
    }

    [Fact]
    public void DaysCountEvery120Seconds()
    {
        // The text stays null until the first Update.
        Assert.Null(game.day.text);
        // Day 1 by 1.02 s, still 1 at 120.02 s, and 2 at 121.02 s.
        Engine.Run(50);
        Assert.Equal("1", game.day.text);
        Engine.Run(119, 1);
        Assert.Equal("1", game.day.text);
        Engine.Run(1, 1);
        Assert.Equal("2", game.day.text);
    }

    [Fact]
    public void TeleportLoadsLevel2BehindTheLoadingScreen()
    {
        var loader = game.loader;
        game.crab.SendMessage("OnTriggerEnter", game.teleport.GetComponent<Collider>());
        Assert.True(loader.LoadingScreen.activeSelf);
        Assert.Contains(loader.ScreenCanvas.sprite, loader.Screenshots);
        // The stub load rises 0.3 per frame; the slider shows 0.33, 0.67 and 1 over three frames,
        // yet the scene counts as loaded only on the fourth, when progress reaches 1.
        var progress = Enumerable.Range(0, 3).Select(_ => { Engine.Run(1); return loader.slider.value; }).ToArray();
        Assert.Equal(new[] { 0.33f, 0.67f, 1f }, progress.Select(p => System.MathF.Round(p, 2)));
        Assert.Equal(1f, progress[2]);
        Assert.Null(SceneManager.loadedScene);
        Engine.Run(1);
        // Build index 2 is the level the teleport loads.
        Assert.Equal(2, SceneManager.loadedScene);
        // Loading by name goes through the same stub, so four more frames are needed.
        loader.LoadLevel("Level2");
        Engine.Run(4);
        Assert.Equal("Level2", SceneManager.loadedScene);
    }

    [Fact]
    public void BarrelPlaysWhenBumped()
    {
        game.crab.SendMessage("OnCollisionEnter", new Collision { gameObject = game.barrel });
        Assert.True(game.barrel.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ControlsWrapTheAssetsMapSchemesAndPrivateCopies()
    {
        var controls = game.controls;
        // These names come from the scheme and action entries in the JSON.
        Assert.Equal(("Gamepad", "Keyboard"), (controls.GamepadScheme.name, controls.KeyboardScheme.name));
        Assert.Equal(("Movement", "Use"), (controls.Paguro.Movement.name, controls.Paguro.Use.name));
        Assert.True(controls.Paguro.enabled);
        // Disable reaches every map of the asset.
        controls.Disable();
        Assert.False(controls.Paguro.enabled);
        var asset = controls.asset;
        var movement = controls.Paguro.Movement;
        // The private copy builds new action objects with the same names; SetAsset with the first
        // asset brings back the original ones.
        controls.MakePrivateCopyOfActions();
        Assert.NotSame(movement, controls.Paguro.Movement);
        Assert.Equal("Movement", controls.Paguro.Movement.name);
        controls.SetAsset(asset);
        Assert.Same(movement, controls.Paguro.Movement);
    }
}
