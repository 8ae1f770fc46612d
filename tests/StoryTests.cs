/*
 * Exercises the story components (garage door, fades, activation relays, delayed activation,
 * character switching, dialogue, scene changes, beat-bound music and beat timelines). Each test
 * builds its parts on the stage and wires private fields by name through Set. It then drives the
 * component through its public methods or by toggling objects, advances simulated time with
 * Host.Frame and Stage.Play, and asserts on what changed. Most tests run one Host.Frame after
 * wiring and before the first call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this clears the stage before each one and
    /// keeps objects and listeners from earlier tests out of the next.
    /// </summary>
    public StoryTests() => Stage.Clean();

    [Fact]
    public void GarageDoorOpensIgnoresTogglesWhileMovingAndCloses()
    {
        var door = Stage.Add<Transform>();
        door.localScale = new Vector3(4, 3, 1);
        var garage = Stage.Add<GarrageDoor>().Set("m_garrageDoorParent", door.gameObject).Set("m_garrageDoorMovementTime", 1f);
        int closed = 0;
        garage.OnGarageClosed.AddListener(() => closed++);
        Host.Frame();

        garage.ToggleGarrageDoor();
        Stage.Play(0.5f);
        // This toggle lands halfway through the 1-second opening and is expected to be ignored.
        // After 0.5 + 0.6 = 1.1 s the door has finished opening, its width has shrunk from 4 to
        // 0.1, and Open is still true.
        garage.ToggleGarrageDoor();
        Stage.Play(0.6f);
        Assert.Equal(0.1f, door.localScale.x, 3);
        Assert.True(garage.Open);

        // The third toggle closes the door. 1.1 s covers the 1-second move, so the width returns
        // to the original 4 and OnGarageClosed fires exactly once.
        garage.ToggleGarrageDoor();
        Stage.Play(1.1f);
        Assert.Equal(4f, door.localScale.x, 3);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void BlackFadeFadesToBlackAndBackAndToWhite()
    {
        var image = Stage.Add<Image>();
        image.color = new Color(0, 0, 0, 0);
        var fade = Stage.Add<BlackFade>().Set("m_image", image).Set("m_singleFadeTime", 1f);
        Host.Frame();

        fade.FadeToBlack();
        Stage.Play(1.1f);
        Assert.Equal(1f, image.color.a, 3);
        // Starting from full black, the round trip is two single fades of 1 s each, so 2.1 s is
        // allowed before alpha is expected back at 0.
        fade.FadeToBlackAndBack();
        Stage.Play(2.1f);
        Assert.Equal(0f, image.color.a, 3);
        // FadeToWhite must end with both the red channel and alpha at 1, not just an opaque image.
        fade.FadeToWhite();
        Stage.Play(1.1f);
        Assert.Equal((1f, 1f), (image.color.r, image.color.a));
    }

    [Fact]
    public void ActivationTriggerRelaysEnableAndDisable()
    {
        var trigger = Stage.Add<ActivationTrigger>();
        var calls = new List<string>();
        trigger.EnableEvent.AddListener(() => calls.Add("on"));
        trigger.DisableEvent.AddListener(() => calls.Add("off"));
        Host.Frame();
        // The first "on" is expected from the initial activation, before these toggles.
        // Deactivating and then reactivating must relay one "off" and one "on", in that order.
        trigger.gameObject.SetActive(false);
        trigger.gameObject.SetActive(true);
        Assert.Equal(new[] { "on", "off", "on" }, calls);
    }

    [Fact]
    public void DelayActivationTurnsObjectsOnAfterTheDelay()
    {
        var target = new GameObject("Exit");
        target.SetActive(false);
        var delay = Stage.Add<DelayActivation>().Set("m_delay", 1f).Set("m_objects", new List<GameObject> { target });
        Host.Frame();
        delay.Activate();
        // 0.9 s is short of the 1-second delay, so the target is still off. The further 0.2 s
        // crosses it at 1.1 s in total.
        Stage.Play(0.9f);
        Assert.False(target.activeSelf);
        Stage.Play(0.2f);
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void MortyManagerKeepsOneCharacterActiveWithTheCarOne()
    {
        var ada = new GameObject("Ada");
        var ben = new GameObject("Ben");
        var car = new GameObject("Ben in the car");
        var manager = Stage.Add<MortyManager>().Set("m_mortyverse", new List<GameObject> { ada, ben }).Set("m_carMorty", car);
        Host.Frame();
        // SelectMorty turns on only the chosen character and hides the car variant. SelectCarMorty
        // then switches every listed character off and shows the car one.
        manager.SelectMorty(ada);
        Assert.Equal((true, false, false), (ada.activeSelf, ben.activeSelf, car.activeSelf));
        manager.SelectCarMorty();
        Assert.Equal((false, false, true), (ada.activeSelf, ben.activeSelf, car.activeSelf));
    }

    [Fact]
    public void DialogueShowsBubblesInOrderAndQueuesTheNextConversation()
    {
        var box = Stage.Dialogue();
        var ada = ScriptableObject.CreateInstance<CharacterData>();
        ada.CharacterName = "Ada";
        ada.CharacterImage = new Sprite();
        ada.CharacterNameColor = Color.red;
        ada.CharacterTextColor = Color.blue;
        var ben = ScriptableObject.CreateInstance<CharacterData>();
        ben.CharacterName = "Ben";
        var chosen = new GameObject("Ben");
        var car = new GameObject("Ben in the car");
        // A MortyManager is present so the narration can show m_mortyOfChoice while it runs and
        // switch to the car character when it ends.
        Stage.Add<MortyManager>().Set("m_mortyverse", new List<GameObject> { chosen }).Set("m_carMorty", car);
        int bubbleEvents = 0, ends = 0;
        var hello = new NarrationProvider.NarrativeBubble { Character = ada, BubbleText = "Hi", ReactionText = "Hey", OnBubbleEvent = new UnityEngine.Events.UnityEvent() };
        hello.OnBubbleEvent.AddListener(() => bubbleEvents++);
        var clip = new AudioClip();
        var talk = Stage.Add<NarrationProvider>().Set("m_mortyOfChoice", chosen).Set("m_narrativeBubbles", new List<NarrationProvider.NarrativeBubble>
        {
            hello,
            new NarrationProvider.NarrativeBubble { Character = ben, BubbleText = "Bye", AudioClip = clip, AudioDelay = 0.5f },
        });
        talk.OnNarrationEnd.AddListener(() => ends++);
        var next = Stage.Add<NarrationProvider>().Set("m_narrativeBubbles", new List<NarrationProvider.NarrativeBubble>
        {
            new NarrationProvider.NarrativeBubble { Character = ben, BubbleText = "Again" },
        });
        Host.Frame();

        talk.StartNarrative();
        // The second narration starts while the first still holds the dialogue box. It must not
        // replace the current bubble; its text appears only one frame after the first narration
        // ends.
        next.StartNarrative();
        // Showing a bubble fills the speaker name, text and reaction, applies the character's two
        // colours and portrait, and fires that bubble's OnBubbleEvent once.
        Assert.Equal(("Ada", "Hi", "Hey", 1), (box.speaker.text, box.text.text, box.reaction.text, bubbleEvents));
        Assert.Equal((Color.red, Color.blue, ada.CharacterImage), (box.speaker.color, box.text.color, box.portrait.sprite));
        Assert.True(chosen.activeSelf && !car.activeSelf);
        box.ui.ProgressNarrative();
        Assert.Equal("Bye", box.text.text);
        // The second bubble has an AudioDelay of 0.5, so the voice is still silent at 0.4 s and is
        // playing that bubble's clip by 0.6 s.
        Stage.Play(0.4f);
        Assert.False(box.voice.isPlaying);
        Stage.Play(0.2f);
        Assert.True(box.voice.isPlaying && box.voice.clip == clip);

        // Progressing past the last bubble frees the UI, fires OnNarrationEnd once and swaps the
        // chosen character for the car one.
        box.ui.ProgressNarrative();
        Assert.Equal((false, 1), (box.ui.IsInUse, ends));
        Assert.True(car.activeSelf && !chosen.activeSelf);
        Host.Frame();
        Assert.Equal("Again", box.text.text);
    }

    [Fact]
    public void SceneDirectorLoadsTheNextSceneAndQuits()
    {
        var director = Stage.Add<SceneDirector>().Set("m_nextSceneName", "Street");
        Host.Frame();
        // The scene named in m_nextSceneName becomes the active scene. Quitting is observed only
        // through Host.HasQuit.
        director.NextScene();
        Assert.Equal("Street", SceneManager.GetActiveScene().name);
        director.QuitApp();
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void StoryAudioPlaysWhileItsBeatIsActive()
    {
        var beat = Stage.Rig(false);
        var source = Stage.Add<AudioSource>();
        source.clip = new AudioClip { name = "theme" };
        var music = source.gameObject.AddComponent<StoryAudio>().Set("m_behaviours", new List<StoryBeat> { beat }).Set("m_audioSource", source);
        Host.Frame();
        Assert.True(source.isPlaying);
        // Deactivating the beat's object is expected, within one frame, both to stop the music and
        // to switch off the StoryAudio's own object.
        beat.gameObject.SetActive(false);
        Host.Frame();
        Assert.False(source.isPlaying || music.gameObject.activeSelf);
    }

    [Fact]
    public void StoryBeatHoldsItsEndTimelineWhileADialogueIsOpen()
    {
        var beat = Stage.Rig(false);
        // Both timelines last 0.5 s. Hooking OnStart to StartStartingDirector makes the start
        // timeline play when the beat starts, and 0.6 s of play covers it.
        beat.m_startDirector = Stage.Add<PlayableDirector>().Set("playableAsset", new PlayableAsset { duration = 0.5 });
        beat.m_endDirector = Stage.Add<PlayableDirector>().Set("playableAsset", new PlayableAsset { duration = 0.5 });
        int started = 0, ended = 0;
        beat.OnStart.AddListener(beat.StartStartingDirector);
        beat.OnStartTimelineFinished.AddListener(() => started++);
        beat.OnEndTimelineFinished.AddListener(() => ended++);
        var talk = Stage.Add<NarrationProvider>().Set("m_narrativeBubbles", new List<NarrationProvider.NarrativeBubble>
        {
            new NarrationProvider.NarrativeBubble { Character = ScriptableObject.CreateInstance<CharacterData>() },
        });
        Stage.Play(0.6f);
        Assert.Equal(1, started);

        // While a narration is open the end timeline is held, so a full second passes with no
        // OnEndTimelineFinished. Progressing the single bubble closes the dialogue, and the 0.5 s
        // timeline then completes within 0.6 s.
        talk.StartNarrative();
        beat.StartEndingDirector();
        Stage.Play(1);
        Assert.Equal(0, ended);
        NarrativeUI.Instance.ProgressNarrative();
        Stage.Play(0.6f);
        Assert.Equal(1, ended);
    }
}
