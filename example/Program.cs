/*
 * Runs the crab game's scripts on the stub engine through twelve numbered scenarios and prints one
 * line for each, with the values that JobTests asserts. Game builds the whole scene, wiring fields
 * directly and one by reflection. It ends with one frame, so every live behaviour has had Awake,
 * OnEnable and Start. The scenarios then raise input actions, send trigger and collision messages,
 * and step frames with Engine.Run. Each new Game resets the static engine state, so objects from
 * an earlier Game must not be used after the next one is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Experimental.Input;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The constructor has already run one 0.02 s frame, so Time.time is 0.02 here.
var game = new Game();
var movement = game.controls.Paguro.Movement;
// Raise calls the action's performed handlers at once while the action is enabled; the frames that
// follow carry out the walk.
movement.Raise(new Vector2(0, 1));
// 50 frames of the default 0.02 s make one second, so at speed 2 the tests expect the crab 2 units
// ahead on z.
Engine.Run(50);
// Formatted now because the next input and frames change position, speed and sand.
var walked = $"{game.crab.transform.position}, speed {game.anim.GetFloat("speed")}, sand playing {game.sand.isPlaying}";
movement.Raise(new Vector2(1, 0));
// With rotationSpeed 90, one second of sideways input is a quarter turn, so forward should come
// out near (1, 0, 0).
Engine.Run(50);
var turned = game.crab.transform.forward;
// The tests read speed, sand and cursor straight after this Raise, with no frame in between.
movement.Raise(Vector2.zero);
Console.WriteLine($"1 Move: 1 s ahead -> {walked}; 1 s right -> facing {turned}; at rest speed {game.anim.GetFloat("speed")}, sand playing {game.sand.isPlaying}; cursor visible {Cursor.visible}");
var player = game.player;
// Taken at Time.time 2.02, before hunger has run out.
var hunger = $"hunger {player.hungry:F3} (bar {player.hungryBar.value:F3} of {player.hungryBar.maxValue}), health {player.health:F3} (bar of {player.heathBar.maxValue})";
// 600 frames of 0.02 s add 12 s, so the next line prints Time.time - 12 for when the first values
// were taken: 2.02 shows as 2 and the end time as 14.
Engine.Run(600);
Console.WriteLine($"2 Hunger and health: at {Time.time - 12:F0} s {hunger}; at {Time.time:F0} s hunger {player.hungry:F3}, health {player.health:F3} (bar {player.heathBar.value:F3})");
// Set below the cap so an alga's gain shows: the tests expect +0.3, less one 0.002 physics step
// from the frame Use runs, giving 0.798.
player.hungry = 0.5f;
// A copy of the prefab alga, which, unlike the prefab itself, is live.
var alga = game.Alga();
game.Use(alga);
// !alga.gameObject is true once the alga has been destroyed, because a destroyed Object converts
// to false.
Console.WriteLine($"3 Eat algae: hunger 0.5 -> {player.hungry:F3}, size {player.size}, scale {game.crab.transform.localScale}, alga gone {!alga.gameObject}");
// Frame count from before the alert can appear, used to time how long it stays.
var shown = Time.frameCount;
// Index 2 is the Bottiglia1 prefab; the alert is read straight away, before it hides itself.
game.Use(game.House(2));
var alert = game.alert.gameObject.activeSelf;
// Index 0 is the Lattina prefab, worn as the crab's lattinacasa child.
game.Use(game.House(0));
Console.WriteLine($"4 Take a shell: size {player.size} at a bottle -> alert shown {alert}; at a can -> can worn {game.Shell("lattinacasa").activeSelf}, has a shell {player.has_house_on_ass}");
// Steps one frame at a time, so the number of frames until the alert deactivates is exact.
while (game.alert.gameObject.activeSelf)
    Engine.Run(1);
Console.WriteLine($"5 Alert: hidden after {Time.frameCount - shown} frames");
// Each alga adds one size; the tests expect the can to be still worn at 5 and dropped on reaching
// 6.
while (player.size < 6)
    game.Use(game.Alga());
// Find gives null once lattinacasa is no longer under the crab, so Shell would throw here.
var dropped = game.crab.transform.Find("lattinacasa") == null;
game.Use(game.House(2));
Console.WriteLine($"  Outgrown shell: size {player.size} -> can dropped {dropped}; at a bottle -> bottle worn {game.Shell("bottiglia1casa").activeSelf}");
// Grows to 26, a size the tests expect the police car to fit.
while (player.size < 26)
    game.Use(game.Alga());
// Index 9 is one of the two Auto prefabs; both the car and the vase shell are printed to show that
// only one is worn.
game.Use(game.House(9));
Console.WriteLine($"  Car: size {player.size} -> police car worn {game.Shell("Polizia").activeSelf}, vase worn {game.Shell("casablupivotGiusti").activeSelf}");
// A fresh Game resets time to zero and clears every object, so both fish start from (5, 3, 5)
// again.
game = new Game();
var killer = game.killer.transform;
var start = killer.position;
// 1450 frames are 29 s; the tests expect the killer to stay put for close to 30 s while the crab
// has no shell, and then to swim.
Engine.Run(1450);
var waited = killer.position;
Engine.Run(1500);
// Time.time is 0.02 + 2950 × 0.02 = 59.02 here, printed as 59.
Console.WriteLine($"6 Fish: at {Time.time:F0} s a fish is at {game.fish.transform.position}, going to {game.fish.targetPosition}; the killer, with the crab shell-less, stays at {start} -> {waited} for 29 s, then swims to {killer.position}, going to {game.killer.targetPosition} (crab at {game.crab.transform.position})");
// The tests expect this bump to cost the crab 1 health and to end the fish's killer state.
game.killer.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = game.crab });
Console.WriteLine($"  Bump: crab health {game.player.health:F3}, still a killer {game.killer.killer}");
// With maxPiante 2 this prints 8, the count the tests reach after 20 frames.
Console.WriteLine($"7 Algae: {GameObject.FindGameObjectsWithTag("Alghe").Length} in the sea, {game.algae.maxPiante * 4} at the most");
game = new Game();
// Frames of 1 s each: with fixedDeltaTime 0.02, every such frame runs 50 FixedUpdate steps to
// catch up.
Engine.Run(4, 1);
// At 4.02 s no litter has fallen; the tests expect one piece at 5.02 s and a cap of 21.
var early = game.Litter().Length;
Engine.Run(1, 1);
var first = game.Litter().Length;
Engine.Run(200, 1);
// Litter counts live objects tagged Campana, Radioattivo or Auto, which are the collider children
// of house copies.
Console.WriteLine($"8 Litter: {early} at 4 s, {first} at 5 s, {game.Litter().Length} at {Time.time:F0} s: {string.Join(", ", game.Litter().Select(h => h.tag).Distinct())}");
game = new Game();
// The day text is read at 1.02 s, then at 120.02 s and 121.02 s, around the 120 s step the tests
// expect.
Engine.Run(50);
var day = game.day.text;
Engine.Run(119, 1);
var later = game.day.text;
Engine.Run(1, 1);
// Time.time - 1 recovers when later was read, one 1 s frame earlier.
Console.WriteLine($"9 Days: day {day} at 1.02 s, day {later} at {Time.time - 1:F2} s, day {game.day.text} at {Time.time:F2} s");
// Entering the teleport trigger starts the level load; the tests expect the loading screen to show
// and one of the two screenshots to be picked.
game.crab.SendMessage("OnTriggerEnter", game.teleport.GetComponent<Collider>());
var progress = $"{game.loader.slider.value:F2}";
// The stub load advances 0.3 per frame and reports a loaded scene only once progress reaches 1,
// four frames after it began; the slider is sampled each frame.
while (SceneManager.loadedScene == null)
{
    Engine.Run(1);
    progress += $" {game.loader.slider.value:F2}";
}
Console.WriteLine($"10 Next level: loading screen shown {game.loader.LoadingScreen.activeSelf}, screenshot {Array.IndexOf(game.loader.Screenshots, game.loader.ScreenCanvas.sprite)}, slider {progress}, scene {SceneManager.loadedScene} loaded");
// Bumping into the barilla-tagged barrel should start its AudioSource.
game.crab.SendMessage("OnCollisionEnter", new Collision { gameObject = game.barrel });
Console.WriteLine($"11 Barrel: playing {game.barrel.GetComponent<AudioSource>().isPlaying}");
var controls = game.controls;
var use = controls.Paguro.Use;
// Disable turns off every map of the asset, so Paguro.enabled reads false.
controls.Disable();
var disabled = controls.Paguro.enabled;
// Use was captured before the copy, so the comparison shows that the copy built its own action
// objects.
controls.MakePrivateCopyOfActions();
Console.WriteLine($"12 Controls: schemes {controls.GamepadScheme.name} and {controls.KeyboardScheme.name}, map {controls.Paguro.Get().name} with {controls.Paguro.Movement.name} and {controls.Paguro.Use.name}; disabled -> enabled {disabled}; private copy has its own Use {controls.Paguro.Use != use}");

/// <summary>
/// Builds a test scene on the stub engine and offers helpers that make live prefab copies and
/// simulate a Use press on touch.
/// </summary>
public class Game
{
    /// <summary>
    /// Read from Controls.inputactions beside the built program, so each Game deserialises a fresh
    /// asset.
    /// </summary>
    public Controls controls = new Controls(InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions"))));
    public GameObject prefabs, crab, alga, teleport, barrel;
    public GameObject[] houses;
    public PlayerController player;
    public Animator anim;
    public ParticleSystem sand;
    public Text alert, day;
    public FishAI fish, killer;
    public AlgheGenerator algae;
    public SceneController loader;

    public Game()
    {
        // Must come first: Reset clears the static object list and time, so anything created
        // before it would be lost.
        Engine.Reset();
        // The inactive prefabs root hides every child from frames, messages and tag searches;
        // Instantiate copies a child with no parent, so the copy is live.
        prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        crab = new GameObject("Player");
        // Shell children the crab can wear, each found later by name through Shell.
        foreach (var shell in new[] { "lattinacasa", "bottiglia1casa", "bottiglia2casa", "bottiglia3casa", "tappocasa", "barilecasa", "casablupivotGiusti", "campana", "barilottoRadioattivo", "Polizia", "Ambulanza" })
            Child(shell, crab, null).SetActive(false);
        player = crab.AddComponent<PlayerController>();
        (player.controls, player.speed, player.rotationSpeed, player.maxHealth, player.maxHungry) = (controls, 2, 90, 10, 1);
        (player.heathBar, player.hungryBar) = (new GameObject("health").AddComponent<Slider>(), new GameObject("hunger").AddComponent<Slider>());
        (player.anim, player.sabbia) = (anim = crab.AddComponent<Animator>(), sand = crab.AddComponent<ParticleSystem>());
        // The alert starts inactive, so HideText stays asleep until the alert is first shown and a
        // frame runs.
        alert = new GameObject("alert").AddComponent<Text>();
        alert.gameObject.AddComponent<HideText>();
        alert.gameObject.SetActive(false);
        var pick = crab.AddComponent<PickHouses>();
        (pick.controls, pick.alert) = (controls, alert);
        day = new GameObject("day").AddComponent<Text>();
        var days = day.gameObject.AddComponent<DayManager>();
        (days.offset, days.text) = (1, day);
        // Both fish start at (5, 3, 5); their height of 3 lies between the minHeight 2 and
        // maxHeight 5 that Fish sets.
        fish = Fish(false);
        killer = Fish(true);
        // The Alghe tag and the Collider let copies be counted by tag and touched through Alga.
        alga = Child("alga", prefabs, "Alghe");
        alga.AddComponent<Collider>();
        algae = new GameObject("algae").AddComponent<AlgheGenerator>();
        (algae.alghe, algae.xSize, algae.ySize, algae.maxPiante) = (new[] { alga }, 10, 10, 2);
        // Eleven prefabs, each named after its tag string; House relies on their order: 0 Lattina,
        // 1 Tappo, 2 Bottiglia1, 9 and 10 Auto.
        var tags = new[] { "Lattina", "Tappo", "Bottiglia1", "Bottiglia2", "Bottiglia3", "Barile", "Vaso", "Campana", "Radioattivo", "Auto", "Auto" };
        houses = tags.Select(t => Child(t, prefabs, null)).ToArray();
        // The tag sits on a child named collider rather than on the prefab, which House and Litter
        // rely on.
        foreach (var house in houses)
            Child("collider", house, house.name).AddComponent<Collider>();
        var spawner = new GameObject("spawner").AddComponent<HouseSpawnManager>();
        // Houses is not public on HouseSpawnManager, so it is set by reflection; if the field is
        // renamed, GetField returns null and this line throws.
        typeof(HouseSpawnManager).GetField("Houses", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(spawner, houses);
        (spawner.xSize, spawner.ySize) = (10, 10);
        loader = new GameObject("loader").AddComponent<SceneController>();
        (loader.LoadingScreen, loader.slider) = (new GameObject("loading"), new GameObject("progress").AddComponent<Slider>());
        (loader.ScreenCanvas, loader.Screenshots) = (new GameObject("screenshot").AddComponent<Image>(), new[] { new Sprite(), new Sprite() });
        // Kept hidden until a level load shows it.
        loader.LoadingScreen.SetActive(false);
        teleport = Child("teleport", null, "teleport");
        teleport.AddComponent<Collider>();
        // barilla is the tag of the object the barrel scenario collides with.
        barrel = Child("barrel", null, "barilla");
        barrel.AddComponent<AudioSource>();
        // One frame wakes and starts every live behaviour; SendMessage reaches only behaviours
        // that are awake, so messages sent before this frame would be lost.
        Engine.Run(1);
    }

    static GameObject Child(string name, GameObject parent, string tag)
    {
        // A null parent leaves the object at the root, where it is live.
        var child = new GameObject(name) { tag = tag };
        child.transform.parent = parent?.transform;
        return child;
    }

    FishAI Fish(bool isKiller)
    {
        var ai = new GameObject("fish").AddComponent<FishAI>();
        (ai.speed, ai.rotationSpeed, ai.xSize, ai.ySize, ai.minHeight, ai.maxHeight, ai.killer) = (1, 2, 10, 10, 2, 5, isKiller);
        ai.transform.position = new Vector3(5, 3, 5);
        return ai;
    }

    /// <summary>
    /// Throws if the named child is gone, as happens after an outgrown shell is dropped.
    /// </summary>
    public GameObject Shell(string name) => crab.transform.Find(name).gameObject;
    public Collider Alga() => Object.Instantiate(alga).GetComponent<Collider>();
    /// <summary>
    /// Returns the collider child of a fresh house copy, which is the object the crab touches.
    /// </summary>
    public Collider House(int index) => Object.Instantiate(houses[index]).transform.Find("collider").gameObject.GetComponent<Collider>();
    /// <summary>
    /// Counts only live matches, so the inactive prefabs never appear.
    /// </summary>
    public GameObject[] Litter() => new[] { "Campana", "Radioattivo", "Auto" }.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();

    /// <summary>
    /// Raises Use before sending the touch, since the tests show that a touch without the press
    /// eats nothing; the single frame then completes queued Destroy calls and runs one physics
    /// step.
    /// </summary>
    public void Use(Collider touched)
    {
        controls.Paguro.Use.Raise(1f);
        crab.SendMessage("OnTriggerStay", touched);
        Engine.Run(1);
    }
}
