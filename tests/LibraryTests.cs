/*
 * Checks the GameUtilities formatters and parsers, the EnemyDataset and LeagueDataset lookups on
 * assets loaded through Resources, and AudioManager's playback and saved settings. The audio tests
 * build the manager by hand with the Audio helper and read what was played from Recorder.Sounds,
 * where each entry is a source name and a clip name. Time moves only through Engine.Run, so clip
 * lengths decide when loops replay.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void CurrencyTextIsWholeBelowTenThousandThenShortWithOneDecimalBelowAHundred()
    {
        // The expected texts follow one rule. Below 10000 the number is written whole; otherwise
        // it is divided by 1000 while it is 10000 or more, stepping through K, M, B, T, aa, ab.
        // Below 100, one decimal is kept and a trailing .0 is dropped. So 12345 gives 12.3K,
        // 456789 gives 457K, and 1.5e9 stops at 1500M.
        Assert.Equal("9999", GameUtilities.Currencies.Convert(9999));
        Assert.Equal("10K", GameUtilities.Currencies.Convert(10000));
        Assert.Equal("12.3K", GameUtilities.Currencies.Convert(12345));
        Assert.Equal("457K", GameUtilities.Currencies.Convert(456789));
        Assert.Equal("15M", GameUtilities.Currencies.Convert(15e6));
        Assert.Equal("1500M", GameUtilities.Currencies.Convert(1.5e9));
        Assert.Equal("12.3B", GameUtilities.Currencies.Convert(1.23e10));
        Assert.Equal("10T", GameUtilities.Currencies.Convert(1e13));
        Assert.Equal("25aa", GameUtilities.Currencies.Convert(2.5e16));
        Assert.Equal("31.4ab", GameUtilities.Currencies.Convert(3.14e19));
    }

    [Fact]
    public void DurationTextKeepsTheTwoLargestPartsAndDropsAZeroOne()
    {
        // 90061 splits into 1 d, 1 h, 1 m and 1 s, and only the two largest parts are kept. For 2
        // days and 59 s, the second part (hours) is 0 and is dropped, giving "2d"; zero seconds
        // alone give "0s".
        Assert.Equal("1d1h", GameUtilities.DateTime.Convert(90061));
        Assert.Equal("2d", GameUtilities.DateTime.Convert(2 * 86400 + 59));
        Assert.Equal("1h1m", GameUtilities.DateTime.Convert(3660));
        Assert.Equal("3h", GameUtilities.DateTime.Convert(3 * 3600 + 5));
        Assert.Equal("2m5s", GameUtilities.DateTime.Convert(125));
        Assert.Equal("2m", GameUtilities.DateTime.Convert(120));
        Assert.Equal("45s", GameUtilities.DateTime.Convert(45));
        Assert.Equal("0s", GameUtilities.DateTime.Convert(0));
    }

    [Fact]
    public void OfflineSecondsCountFromAPastTimeAndAnEmptyTextIsZero()
    {
        // A time written 90 s ago with DateTime.ToString may read 90 or 91, if a second ticks
        // during the test.
        Assert.Equal(0, GameUtilities.DateTime.Offline(string.Empty));
        int seconds = GameUtilities.DateTime.Offline(System.DateTime.Now.AddSeconds(-90).ToString());
        Assert.InRange(seconds, 90, 91);
    }

    [Fact]
    public void ToTextSetsContentAndLeavesTheTextForNullContent()
    {
        using World world = new World();
        Text text = new GameObject("label").AddComponent<Text>();
        // A null Text is skipped without error, and null content leaves the earlier text as it
        // was.
        GameUtilities.String.ToText(null, "ignored");
        GameUtilities.String.ToText(text, "ROUND");
        GameUtilities.String.ToText(text, "ONE");
        Assert.Equal("ONE", text.text);
        GameUtilities.String.ToText(text, null);
        Assert.Equal("ONE", text.text);
    }

    [Fact]
    public void ByteParseGivesZeroForBadOrOutOfRangeText()
    {
        // Text outside 0 to 255, text that does not parse, and null all give 0.
        Assert.Equal(200, GameUtilities.OnStringToByte("200"));
        Assert.Equal(0, GameUtilities.OnStringToByte("300"));
        Assert.Equal(0, GameUtilities.OnStringToByte("-1"));
        Assert.Equal(0, GameUtilities.OnStringToByte("ten"));
        Assert.Equal(0, GameUtilities.OnStringToByte(null));
    }

    /// <summary>
    /// Builds an in-memory dataset with the real equipment asset and one enemy per name, set
    /// through Inspector.Set on the serialized fields. Each entry's attackDelay is its index, so a
    /// test can tell which entry a lookup returned.
    /// </summary>
    private static EnemyDataset Enemies(params string[] names)
    {
        EnemyDataset dataset = ScriptableObject.CreateInstance<EnemyDataset>();
        Inspector.Set(dataset, "equiptmentDataset", Resources.Load<EquiptmentDataset>("Dataset/Equiptment Dataset"));
        Inspector.Set(dataset, "enemies", names.Select((n, i) => new EnemyData { name = n, attackDelay = i }).ToArray());
        return dataset;
    }

    [Fact]
    public void InitDataGivesRatesBelowAHundredAndLooksInsideTheEquipment()
    {
        EquiptmentDataset equipment = Resources.Load<EquiptmentDataset>("Dataset/Equiptment Dataset");
        EnemyDataset dataset = Enemies(Enumerable.Range(0, 200).Select(i => "E" + i).ToArray());
        // Seed 7 makes the 200 random enemies repeatable, so the checks that some enemy has the
        // last skin and some has a crit rate above 90 hold on every run.
        Random.InitState(7);
        dataset.InitData();
        EnemyData[] enemies = dataset.GetEnemies();
        // Both rates stay below 100, and every part index stays below that part's count in the
        // equipment dataset.
        Assert.All(enemies, e => Assert.InRange(e.critRate, 0, 99));
        Assert.All(enemies, e => Assert.InRange(e.stunRate, 0, 99));
        Assert.All(enemies, e => Assert.InRange(e.skin, 0, equipment.GetSkin() - 1));
        Assert.All(enemies, e => Assert.InRange(e.face, 0, equipment.GetFace() - 1));
        Assert.All(enemies, e => Assert.InRange(e.hair, 0, equipment.GetHair() - 1));
        Assert.All(enemies, e => Assert.InRange(e.shirt, 0, equipment.GetShirt() - 1));
        Assert.All(enemies, e => Assert.InRange(e.glove, 0, equipment.GetGlove() - 1));
        Assert.All(enemies, e => Assert.InRange(e.pant, 0, equipment.GetPant() - 1));
        Assert.All(enemies, e => Assert.InRange(e.shoe, 0, equipment.GetShoe() - 1));
        Assert.Contains(enemies, e => e.skin == equipment.GetSkin() - 1);
        Assert.Contains(enemies, e => e.critRate > 90);
    }

    [Fact]
    public void GetEnemyByNameTakesTheLastMatchAndByIndexStopsAtTheEnd()
    {
        EnemyDataset dataset = Enemies("Brick", "Viper", "Brick");
        // The two Brick entries have delays 0 and 2, so 2 shows that a name lookup returns the
        // last match. A miss by name, or index 3 on three entries, gives an empty EnemyData, and a
        // new one on each call.
        Assert.Equal(2, dataset.GetEnemy("Brick").attackDelay);
        Assert.Equal(1, dataset.GetEnemy("Viper").attackDelay);
        Assert.Null(dataset.GetEnemy("Nobody").name);
        Assert.Equal("Viper", dataset.GetEnemy(1).name);
        Assert.Null(dataset.GetEnemy(3).name);
        Assert.NotSame(dataset.GetEnemy(3), dataset.GetEnemy(3));
    }

    [Fact]
    public void InitDatasetCopiesTheEnemyNamesInOrder()
    {
        LeagueDataset league = ScriptableObject.CreateInstance<LeagueDataset>();
        league.InitDataset();
        // InitDataset copies the champion names from the enemy dataset asset in the same order.
        Assert.Equal(Resources.Load<EnemyDataset>("Dataset/Enemy Dataset").GetEnemies().Select(e => e.name), league.GetChampions());
    }

    /// <summary>
    /// The object stays inactive while its two child sources are added and assigned. The sound and
    /// music fields are therefore set before the component's Awake runs on SetActive(true).
    /// </summary>
    private static AudioManager Audio()
    {
        GameObject go = new GameObject("AudioManager");
        go.SetActive(false);
        AudioManager audio = go.AddComponent<AudioManager>();
        foreach (string name in new[] { "sound", "music" })
        {
            GameObject source = new GameObject(name);
            source.transform.SetParent(go.transform, false);
            if (name == "sound") audio.sound = source.AddComponent<AudioSource>();
            else audio.music = source.AddComponent<AudioSource>();
        }
        go.SetActive(true);
        return audio;
    }

    /// <summary>
    /// 44100 samples at 44100 Hz per second, so the clip lasts the given seconds: bell 1 s, song 2
    /// s.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    [Fact]
    public void AudioSettingsDefaultToOnAndFullOrLoadFromTheirFile()
    {
        using World world = new World();
        // Without an audio_data file, both sources are unmuted and music is at volume 1. A saved
        // file mutes a source whose flag is false and sets both volumes.
        AudioManager fresh = Audio();
        Assert.False(fresh.GetSound().mute);
        Assert.False(fresh.GetMusic().mute);
        Assert.Equal(1, fresh.GetMusic().volume);

        XmlPath.SetByPlatform("audio_data", new AudioData { isSound = false, isMusic = true, sound = 0.2f, music = 0.5f });
        AudioManager saved = Audio();
        Assert.True(saved.GetSound().mute);
        Assert.False(saved.GetMusic().mute);
        Assert.Equal(0.2f, saved.GetSound().volume);
        Assert.Equal(0.5f, saved.GetMusic().volume);
    }

    [Fact]
    public void PlayUsesTheSourcesOfItsKindLoopsReplayAfterTheClipAndStopEndsThem()
    {
        using World world = new World();
        AudioManager audio = Audio();
        AudioClip bell = Clip("bell", 1), song = Clip("song", 2);
        audio.Play(AUDIO_KIND.SOUND, bell);
        Assert.Equal(new[] { "sound: bell" }, Recorder.Sounds);
        // ALL plays the clip once on each source, sound first.
        audio.Play(AUDIO_KIND.ALL, bell);
        Assert.Equal(new[] { "sound: bell", "sound: bell", "music: bell" }, Recorder.Sounds);

        Recorder.Clear();
        audio.Play(AUDIO_KIND.MUSIC, song, true);
        Assert.Same(song, audio.GetMusic().clip);
        // The song lasts 2 s: after 1.9 s it has played once, and after 2.1 s it has started
        // again. Stop then records "music: stop", and no replay follows in the next 4 s.
        Engine.Run(1.9f);
        Assert.Equal(new[] { "music: song" }, Recorder.Sounds);
        Engine.Run(0.2f);
        Assert.Equal(new[] { "music: song", "music: song" }, Recorder.Sounds);

        audio.Stop(AUDIO_KIND.MUSIC);
        Engine.Run(4);
        Assert.Equal(new[] { "music: song", "music: song", "music: stop" }, Recorder.Sounds);

        Recorder.Clear();
        // A bell looping on both sources replays on both after 1 s. Then the music switches to the
        // looping song and is stopped, and over the next 4 s the expected list holds no further
        // bell on either source.
        audio.Play(AUDIO_KIND.ALL, bell, true);
        Engine.Run(1.1f);
        audio.Play(AUDIO_KIND.MUSIC, song, true);
        audio.Stop(AUDIO_KIND.MUSIC);
        Engine.Run(4);
        Assert.Equal(new[] { "sound: bell", "music: bell", "sound: bell", "music: bell", "music: song", "music: stop" }, Recorder.Sounds);
    }

    [Fact]
    public void InverseAndVolumeChangesAreSaved()
    {
        using World world = new World();
        AudioManager audio = Audio();
        // Inverting SOUND turns isSound off and mutes the sound source. ALL then flips each flag,
        // turning sound back on and music off.
        audio.OnAudioInverse(AUDIO_KIND.SOUND);
        Assert.False(audio.GetAudiosData().isSound);
        Assert.True(audio.GetSound().mute);
        audio.OnAudioInverse(AUDIO_KIND.ALL);
        Assert.True(audio.GetAudiosData().isSound);
        Assert.False(audio.GetAudiosData().isMusic);
        audio.SetMusicVolume(0.3f);
        audio.SetSoundVolume(0.6f);
        Assert.Equal(0.3f, audio.GetMusic().volume);

        // Each change writes audio_data at once, so the file holds the last flags and volumes, and
        // a new manager starts with its music muted.
        AudioData saved = XmlPath.GetByPlatform<AudioData>("audio_data");
        Assert.True(saved.isSound);
        Assert.False(saved.isMusic);
        Assert.Equal(0.3f, saved.music);
        Assert.Equal(0.6f, saved.sound);
        Assert.True(Audio().GetMusic().mute);
    }
}
