/*
 * Exercises CSoundsManager over SoundPlayer prefabs registered in Resources. The first playSound
 * of a name loads the prefab asynchronously and caches its player, and later calls reuse it. The
 * manager's switches, volumes, weak fade and release act on those cached players, which sit under
 * CSoundsManager.mLight.
 */
using UnityEngine;
using Xunit;
using Mode = SoundPlayer.PlayerMode;

public class SoundTests
{
    /// <summary>
    /// Resets the world first so each test gets a fresh manager. Each clip is 100 samples at 1000
    /// Hz.
    /// </summary>
    static CSoundsManager Prefabs(Mode mode, params string[] names)
    {
        TestWorld.Reset();
        foreach (string name in names)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<AudioSource>().clip = AudioClip.Create(name, 100, 1, 1000, false);
            go.AddComponent<SoundPlayer>().setMode(mode);
            Resources.Add(name, go);
        }
        return CSoundsManager.getInstance();
    }

    [Fact]
    public void PlayLoadsOnceThenReplaysTheCachedPlayer()
    {
        CSoundsManager m = Prefabs(Mode.ONCE, "wav_hit", "nil");
        m.playSound("wav_hit");
        m.playSound("nil");
        m.playSound("");
        // Nothing is cached until the load completes on the next frame.
        Assert.Null(m.getSound("wav_hit"));
        TestWorld.Frames(1);
        SoundPlayer p = m.getSound("wav_hit");
        Assert.True(p.isPlay && p.audioSource.isPlaying);
        Assert.Null(m.getSound("nil"));

        // The clip lasts 0.1 s.
        TestWorld.Frames(10);
        // A ONCE player stops and disables itself once its clip ends but stays parented under
        // mLight for reuse.
        Assert.False(p.isPlay || p.enabled);
        Assert.Same(CSoundsManager.mLight.transform, p.transform.parent);

        m.playSound("wav_hit");
        TestWorld.Frames(1);
        // The second playSound restarts the same cached player instead of loading a new one.
        Assert.Same(p, m.getSound("wav_hit"));
        Assert.True(p.enabled && p.audioSource.isPlaying);
    }

    [Fact]
    public void MusicIsSparedByStopAllSoundAndFollowsTheSwitches()
    {
        CSoundsManager m = Prefabs(Mode.LOOP, "wav_m_town", "wav_hit");
        // With soundOff set, the hit is never loaded but the music still is, since it is found in
        // the cache afterwards.
        m.soundOff = true;
        m.playSound("wav_m_town");
        m.playSound("wav_hit");
        TestWorld.Frames(1);
        Assert.Null(m.getSound("wav_hit"));
        m.soundOff = false;
        m.playSound("wav_hit");
        TestWorld.Frames(1);
        SoundPlayer music = m.getSound("wav_m_town"), hit = m.getSound("wav_hit");

        // StopAllSound stops ordinary sounds but leaves the music playing; StopMusic and StopAll
        // are what stop it.
        m.StopAllSound();
        Assert.True(music.isPlay);
        Assert.False(hit.isPlay);
        m.StopMusic();
        Assert.False(music.audioSource.isPlaying);
        m.RePlay();
        Assert.True(music.audioSource.isPlaying);
        m.StopAll();
        Assert.False(music.isPlay);

        // The music clip is told by its name, not by the object's.
        music.gameObject.name = "town";
        m.soundOff = true;
        m.playSound("wav_hit");
        m.playSound("wav_m_town");
        Assert.False(hit.isPlay);
        Assert.True(music.isPlay);
        m.StopMusic();
        // With musicOff set, RePlay no longer restarts the music.
        m.musicOff = true;
        m.RePlay();
        Assert.False(music.isPlay);

        m.gVolume = 0.5f;
        // The global volume reaches cached players on the next frame, while setSoundVolume sets
        // one player at once.
        TestWorld.Frames(1);
        Assert.Equal(0.5f, music.audioSource.volume);
        m.setSoundVolume("wav_hit", 0.2f);
        Assert.Equal(0.2f, hit.audioSource.volume);
    }

    [Fact]
    public void WeakFadeLowersEachFrameThenRemovesTheSound()
    {
        CSoundsManager m = Prefabs(Mode.LOOP, "wav_a", "wav/wav_b");
        m.playSound("wav_a");
        // The resource "wav/wav_b" is found by the short name "wav_b" and cached under it. Playing
        // it twice still leaves only two players under mLight.
        m.PlaySoundByResource("wav_b");
        m.PlaySoundByResource("wav_b");
        TestWorld.Frames(2);
        SoundPlayer a = m.getSound("wav_a"), b = m.getSound("wav_b");
        Assert.True(b.isPlay);
        Assert.Equal(2, CSoundsManager.mLight.GetComponentsInChildren<SoundPlayer>(true).Length);

        m.SetSoundWeak(true);
        TestWorld.Frames(1);
        // The weak fade lowers the volume by 0.03 each frame, so 1 becomes 0.97 after one frame.
        Assert.Equal(0.97f, a.audioSource.volume, 4);
        // 34 frames of 0.03 reach 0, the next removes.
        TestWorld.Frames(40);
        Assert.Null(m.getSound("wav_b"));
        Assert.Null(m.getSound("wav_a"));
        // Removed players are destroyed, so they compare equal to null.
        Assert.True(a == null && b == null);
    }

    [Fact]
    public void ReleaseDestroysPlayingSoundsClearForgetsAndTheLightIsCleared()
    {
        CSoundsManager m = Prefabs(Mode.LOOP, "wav_a", "wav_b");
        m.playSound("wav_a");
        m.playSound("wav_b");
        TestWorld.Frames(2);
        SoundPlayer a = m.getSound("wav_a"), b = m.getSound("wav_b");
        // Stopping b first makes release destroy only a, which is still playing, while b stays
        // cached.
        m.stopSound("wav_b");

        m.release();
        Assert.True(a == null);
        Assert.Null(m.getSound("wav_a"));
        Assert.Same(b, m.getSound("wav_b"));
        // clear forgets the cached players without destroying them.
        m.clear();
        Assert.Null(m.getSound("wav_b"));
        Assert.False(b == null);

        b.gameObject.SetActive(false);
        // ClearWavGameObject destroys even inactive players left under mLight.
        m.ClearWavGameObject();
        Assert.True(b == null);
        Assert.Empty(CSoundsManager.mLight.GetComponentsInChildren<SoundPlayer>(true));
    }
}
