// The example: builds one scene of every script in src/ as Unity would load it, with blank art,
// then plays it from a mouse path read from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Sets the world position first and then parents the object. With no parent, the null-conditional
// passes null, which leaves the object at the root.
GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
{
    var go = new GameObject(name);
    go.transform.position = new Vector3(x, y, z);
    go.transform.SetParent(parent?.transform);
    return go;
}

BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false)
{
    var box = go.AddComponent<BoxCollider>();
    box.size = size;
    box.isTrigger = isTrigger;
    return box;
}

// Each source gets an empty clip that carries only a name. That name is what the sound watch lines
// print while the source plays.
AudioSource Sound(GameObject go, string clip)
{
    var source = go.AddComponent<AudioSource>();
    source.clip = new AudioClip { name = clip };
    return source;
}

// Set returns the director itself, so the helper hands back the new director holding an asset with
// a duration of 1.
PlayableDirector Timeline(string name) => Make(name).AddComponent<PlayableDirector>().Set("playableAsset", new PlayableAsset { duration = 1 });

CharacterData Character(string name, Color color)
{
    var character = ScriptableObject.CreateInstance<CharacterData>();
    character.CharacterName = name;
    character.CharacterImage = new Sprite { name = name + " portrait" };
    character.CharacterNameColor = color;
    character.CharacterTextColor = Color.white;
    return character;
}

// The project's settings, the camera looking down (screen up is world +z, 20 pixels a unit), and a
// backdrop under everything.
LayerMask.SetLayerName(8, "Highlight");
// A box centred on the pond, 10 wide in x and 6 deep in z. So x runs from 5 to 15 and z from 5 to
// 11, the same footprint as the pond's trigger below.
NavMesh.area = new Bounds(new Vector3(10, 0, 8), new Vector3(10, 0, 6));
var camera = Make("Main Camera", 0, 100, 0).AddComponent<Camera>();
camera.transform.rotation = Quaternion.Euler(90, 0, 0);
// This is half the view's height in world units: 30 units of z in all, or 600 pixels at the scale
// given above.
camera.orthographicSize = 15;
// The top face sits at y 0. So a ray cast down from the camera finds a collider anywhere within
// the backdrop's 100 × 100 area, even where no other object lies.
Box(Make("Backdrop", 0, -0.5f, 0), new Vector3(100, 1, 100));

// Player
var player = Make("Player");
var fillFrame = Make("Fill frame");
fillFrame.AddComponent<RectTransform>();
var fill = Make("Fill", parent: fillFrame).AddComponent<Image>();
// The fill starts empty. The fill watch line prints this amount with two decimals.
fill.fillAmount = 0;
// GetMask can resolve "Highlight" only because layer 8 was given that name above. Both layers end
// up in one mask.
var controls = player.AddComponent<PlayerControls>().Set("m_mask", (LayerMask)LayerMask.GetMask("Default", "Highlight")).Set("m_highlightLayer", "Highlight");
player.AddComponent<CursorForce>();
// Each texture is named, because the cursor watch line prints the name of Cursor.texture.
player.AddComponent<CursorStates>().Set("m_normal", new Texture2D(32, 32) { name = "normal" }).Set("m_eye", new Texture2D(32, 32) { name = "eye" })
    .Set("m_hand", new Texture2D(32, 32) { name = "hand" }).Set("m_hold", new Texture2D(32, 32) { name = "hold" });
player.AddComponent<HotspotFinder>().Set("m_maxDistance", 150f).Set("m_minDistance", 15f).Set("m_fillImage", fill).Set("m_fillImageParent", fillFrame.transform);

// Dialogue box, fade, characters, scenes
var box = Make("Dialogue");
var speaker = Make("Speaker", parent: box).AddComponent<TMP_Text>();
var bubble = Make("Bubble", parent: box).AddComponent<TMP_Text>();
var reaction = Make("Continue", parent: box).AddComponent<TMP_Text>();
var voice = Sound(Make("Voice", parent: box), "none");
// These three TMP_Text fields are the ones the dialogue watch line reads while IsInUse is true.
var dialogue = box.AddComponent<NarrativeUI>().Set("m_characterName", speaker).Set("m_bubbleText", bubble)
    .Set("m_image", Make("Portrait", parent: box).AddComponent<Image>()).Set("m_continueButtonText", reaction).Set("m_audioSource", voice);
var fadeImage = Make("Fade").AddComponent<Image>();
// Alpha is 0, so the screen starts clear. The fade watch line prints this colour each time it
// changes.
fadeImage.color = new Color(0, 0, 0, 0);
var fade = Make("Fader").AddComponent<BlackFade>().Set("m_image", fadeImage);
var characters = new List<GameObject> { Make("Ada"), Make("Ben"), Make("Ben in the car") };
// The first two characters go to m_mortyverse and the third to m_carMorty. The character watch
// line lists whichever of the three are active.
Make("Characters").AddComponent<MortyManager>().Set("m_mortyverse", characters.Take(2).ToList()).Set("m_carMorty", characters[2]);
// The scene watch line shows the active scene's name. NextScene is reached only through the exit
// object wired below.
var scenes = Make("Scenes").AddComponent<SceneDirector>().Set("m_nextSceneName", "Street");
var ada = Character("Ada", Color.yellow);
var ben = Character("Ben", Color.blue);

// Story
var door = Make("Door", 0, 1.5f, 14);
// The door watch line prints this x scale, which is 4.00 at the start.
door.transform.localScale = new Vector3(4, 3, 0.2f);
var garage = Make("Garage").AddComponent<GarrageDoor>().Set("m_garrageDoorParent", door).Set("m_garrageDoorMovementTime", 1f);
var firstSpot = Make("Old photo", -5, 0, 5);
var hotspot1 = firstSpot.AddComponent<Hotspot>().Set("m_hotspotCenter", firstSpot.transform);
var secondSpot = Make("Car keys", 5, 0, -10);
var hotspot2 = secondSpot.AddComponent<Hotspot>().Set("m_hotspotCenter", secondSpot.transform);
// The second hotspot starts hidden. The talk's OnNarrationEnd shows it, so it appears only after
// the photo conversation.
hotspot2.SetInvisible();
// The photo talk is tied to Ben's character object. Of its two bubbles, only the second carries a
// voice clip, played after an AudioDelay of 0.5.
var talk = Make("Photo talk").AddComponent<NarrationProvider>().Set("m_mortyOfChoice", characters[1]).Set("m_narrativeBubbles", new List<NarrationProvider.NarrativeBubble>
{
    new NarrationProvider.NarrativeBubble { Character = ada, BubbleText = "That's us at the lake.", ReactionText = "And?" },
    new NarrationProvider.NarrativeBubble { Character = ben, BubbleText = "Where did you put the keys?", ReactionText = "Let's look", AudioClip = new AudioClip { name = "keys line" }, AudioDelay = 0.5f },
});
var ending = Make("Keys talk").AddComponent<NarrationProvider>().Set("m_narrativeBubbles", new List<NarrationProvider.NarrativeBubble>
{
    new NarrationProvider.NarrativeBubble { Character = ben, BubbleText = "Got them. Let's drive.", ReactionText = "Go" },
});
var exitDelay = Make("Exit delay").AddComponent<DelayActivation>();
var exit = Make("Exit");
// The object is deactivated before ActivationTrigger is added, so Host holds back that script's
// Awake and OnEnable until the object becomes active.
exit.SetActive(false);
exit.AddComponent<ActivationTrigger>().EnableEvent.AddListener(scenes.NextScene);
// The exit goes into m_objects only after it exists. The delay object is set off at the end of the
// story chain below.
exitDelay.Set("m_delay", 2.5f).Set("m_objects", new List<GameObject> { exit });
// Both hotspots belong to the beat, and the listeners below chain its stages. OnStart plays the
// start timeline, and that timeline's end starts the hotspot search. OnEnd stops the search, opens
// the closing narrative and plays the end timeline. The end timeline's finish fades to black,
// hides the beat and sets off the exit delay.
var beat = Make("Garage beat").AddComponent<StoryBeat>().Set("m_hotspots", new List<Hotspot> { hotspot1, hotspot2 });
beat.m_startDirector = Timeline("Start timeline");
beat.m_endDirector = Timeline("End timeline");
beat.OnStart.AddListener(beat.StartStartingDirector);
beat.OnStartTimelineFinished.AddListener(beat.StartLookingForHotspots);
beat.OnEnd.AddListener(beat.EndLookingForHotspots);
beat.OnEnd.AddListener(ending.StartNarrative);
beat.OnEnd.AddListener(beat.StartEndingDirector);
beat.OnEndTimelineFinished.AddListener(fade.FadeToBlack);
beat.OnEndTimelineFinished.AddListener(() => beat.gameObject.SetActive(false));
beat.OnEndTimelineFinished.AddListener(exitDelay.Activate);
// The hotspot chain works in three steps. Clearing the photo starts the talk, the talk's end
// reveals the keys, and clearing the keys toggles the garage door.
hotspot1.OnHotspotCleared.AddListener(talk.StartNarrative);
talk.OnNarrationEnd.AddListener(hotspot2.SetVisible);
hotspot2.OnHotspotCleared.AddListener(garage.ToggleGarrageDoor);
var music = Make("Music");
// StoryAudio gets the beat and a source whose clip is named theme, which is the name the story
// sounds watch line prints.
music.AddComponent<StoryAudio>().Set("m_behaviours", new List<StoryBeat> { beat }).Set("m_audioSource", Sound(music, "theme"));

// A toy car with its shadow, a ball, an inventory slot
var car = Make("Toy car", 8, 0.5f, -6);
Box(car, new Vector3(2, 1, 2));
var carBody = car.AddComponent<Rigidbody>();
var carRenderer = car.AddComponent<Renderer>();
var pickable = car.AddComponent<Pickable>().Set("m_rigidBody", carBody);
// The interactable's InteractEvent calls the Pickable's OnPickup.
car.AddComponent<HoverInteractable>().InteractEvent.AddListener(pickable.OnPickup);
// Set returns the new MaterialSwapper, so its SetMaterial method group becomes the listener added
// to OnFirstPickUp.
pickable.OnFirstPickUp.AddListener(car.AddComponent<MaterialSwapper>().Set("m_renderer", carRenderer).Set("m_material", new Material { name = "painted" }).SetMaterial);
// The sources are kept in an array so the watch line can list whichever are playing. Their order
// matches the three fields set next.
var carSounds = new[] { Sound(car, "engine loop"), Sound(car, "engine start"), Sound(car, "engine stop") };
car.AddComponent<PlayIfMoving>().Set("m_drivingContinuousAudio", carSounds[0]).Set("m_startingAudio", carSounds[1]).Set("m_stoppingAudio", carSounds[2])
    .Set("m_minSpeed", 0.05f).Set("m_fadeTime", 1f);
// The shadow is placed 0.5 below the car in z, and SimpleFollow is given the car's transform as
// its target.
var shadow = Make("Car shadow", 8, 0, -6.5f);
shadow.AddComponent<SimpleFollow>().Set("m_target", car.transform);
// This is the effect template. Host.Copy names each copy "Effect(Clone)", which is what the
// effects watch line counts.
var effect = Make("Effect", 0, -50, 0);
var ball = Make("Ball", -10, 0.5f, -8);
Box(ball, Vector3.one);
var ballBody = ball.AddComponent<Rigidbody>();
// The host's physics step scales velocity by 1 - drag × deltaTime on each frame. Here that is 1 -
// 2 × 0.02 = 0.96, so the ball keeps 96% of its speed per frame.
ballBody.drag = 2;
ball.AddComponent<PhysicsInteractable>().Set("m_rigidbody", ballBody).Set("m_forceMultiplier", 250f)
    .OnPositionChanged.AddListener(ball.AddComponent<EffectSpawner>().Set("m_prefab", effect).Set("m_lifeTime", 2f).SpawnPrefab);
var slot = Make("Slot", -15, 0.5f, 10);
Box(slot, new Vector3(2, 1, 2));
var slotImage = Make("Slot image").AddComponent<Image>();
slot.AddComponent<InventorySlot>().Set("m_image", slotImage).Set("m_moveTime", 0.2f).Set("m_yOffset", 1f).Set("m_rotation", 10f);

// The pond, its flock, and the tween tester
var pond = Make("Pond", 10, 0, 8);
// This is a 10 × 0.8 × 6 trigger on the pond. The pond has no Rigidbody, so the host reports an
// overlap only for colliders that have one attached, such as the car's and the ball's.
var pondCollider = Box(pond, new Vector3(10, 0.8f, 6), true);
var target = Make("Ducks' target", 10, 0, 8);
var flock = pond.AddComponent<Ducks>().Set("m_pondCollider", pondCollider).Set("m_ducksFollowTargetParent", pond.transform)
    .Set("m_ducksFollowTarget", target.transform).Set("m_movementTime", 3f);
var trigger = pond.AddComponent<DucksTriggerEnter>();
// These two public fields are assigned directly rather than through Set.
trigger.m_ducks = flock;
trigger.m_effectPrefab = effect;
// Both ducks start inside the pond's footprint (x 5 to 15, z 5 to 11), and each agent moves at
// speed 2.
var ducks = new[] { Make("Duck 1", 8, 0, 7), Make("Duck 2", 12, 0, 9) };
foreach (var duck in ducks)
{
    var agent = duck.AddComponent<NavMeshAgent>();
    agent.speed = 2;
    duck.AddComponent<DuckController>().Set("m_agent", agent).Set("m_viewAngle", 60f).Set("m_runawayDistance", 2f).Set("m_followTarget", target.transform);
}
Make("Tester").AddComponent<TestingRigidbodyCS>();
// Only a name and a position are given here; the watch line reports that position.
var sphere = Make("Sphere1", -15, 0.5f, -12);

// Play: each input line, then what changed
string At(GameObject go) => $"({go.transform.position.x:0.0}, {go.transform.position.y:0.0}, {go.transform.position.z:0.0})";
// Each entry pairs a label with a reading taken after every command. A watch is printed only when
// its reading differs from the last one printed.
var watched = new (string label, Func<string> read)[]
{
    ("cursor", () => Cursor.texture?.name ?? "none"),
    ("fill", () => fill.fillAmount.ToString("0.00")),
    ("focus", () => controls.Focus?.name ?? "none"),
    ("dialogue", () => dialogue.IsInUse ? $"{speaker.text}: \"{bubble.text}\" [{reaction.text}]" : "closed"),
    ("character", () => string.Join(", ", characters.Where(c => c.activeSelf).Select(c => c.name))),
    ("fade", () => fadeImage.color.ToString()),
    ("door x", () => door.transform.localScale.x.ToString("0.00")),
    ("car sounds", () => string.Join(", ", carSounds.Where(s => s.isPlaying).Select(s => s.clip.name))),
    ("story sounds", () => string.Join(", ", new[] { voice, music.GetComponent<AudioSource>() }.Where(s => s.isPlaying).Select(s => s.clip.name))),
    ("scene", () => SceneManager.GetActiveScene().name),
    ("effects", () => Host.Objects.Count(go => go.name == "Effect(Clone)").ToString()),
    ("car", () => At(car)), ("shadow", () => At(shadow)), ("ball", () => At(ball)), ("ducks' target", () => At(target)),
    ("duck 1", () => At(ducks[0])), ("duck 2", () => At(ducks[1])), ("slot image", () => At(slotImage.gameObject)), ("Sphere1", () => At(sphere)),
};
// Holds the last reading of each watch. All entries start null, so the first command prints every
// watch.
var shown = new string[watched.Length];
string line;
// The loop stops at the end of input, or once Host.HasQuit turns true.
while (!Host.HasQuit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines starting with # are skipped, with no frame played and nothing printed.
    if (words.Length == 0 || words[0].StartsWith("#"))
        continue;
    if (words[0] == "next")
    {
        // The continue button shows only while the dialogue box does.
        if (dialogue.gameObject.activeInHierarchy)
            dialogue.ProgressNarrative();
    }
    else if (words[0] == "quit")
        scenes.QuitApp();
    else
    {
        // A move line has the form x y [frames]. The mouse moves to screen x, y and the host plays
        // that many 0.02 s frames, 1 by default. For example, "300 200 50" plays one second of
        // game time, while a count of 0 or less plays none. A single word, or words that are not
        // numbers, throw and end the run.
        Input.mousePosition = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0);
        for (int i = words.Length > 2 ? int.Parse(words[2]) : 1; i > 0; i--)
            Host.Frame(0.02f);
    }
    // The test stores each new reading into shown as it compares, so the query must run only once.
    // ToList below enumerates it a single time.
    var changes = Enumerable.Range(0, watched.Length).Where(i => shown[i] != (shown[i] = watched[i].read())).Select(i => $"{watched[i].label}: {shown[i]}");
    var text = string.Join(" | ", changes.ToList());
    // Nothing is printed when no watch changed. Otherwise the line starts with the game time, as
    // in [1.02].
    if (text.Length > 0)
        Console.WriteLine($"[{Time.time:0.00}] {text}");
}
