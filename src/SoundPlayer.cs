/*
 * Wraps one AudioSource, creating one if the object has none, and adds once or loop mode plus the
 * game's music and sound switches. play refuses music while music is off and effects while sounds
 * are off, telling them apart by "wav_m_" in the clip name. Each frame a one-shot player disables
 * itself after the clip ends. The global weak state either fades the volume out and asks
 * CSoundsManager to remove the sound, or holds the volume at the recorded value times the global
 * volume.
 */
using System;
using UnityEngine;
/// <summary>
/// The sound player.
/// </summary>
public class SoundPlayer:MonoBehaviour
{
	public enum PlayerMode
	{
		ONCE = 0,
		LOOP,
	}

    public AudioSource audioSource;
	public PlayerMode playerMode = PlayerMode.ONCE;
    public bool isPlayAwake = false;//compulsive play when awake(),ignore the _mode
    private bool m_isPlay = false;
    /// <summary>
    /// 第一次记录下音量用
    /// </summary>
    float oVolume;

    public string clipName
    {
        get { return getClipName(); }
    }
    public bool isPlay
    {
        get { return m_isPlay; }
    }
	void Awake()
	{
        if (audioSource == null)
        {
            audioSource = this.gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = this.gameObject.AddComponent<AudioSource>();
            }
        }
		if (playerMode == PlayerMode.LOOP)		audioSource.loop = true;
		else									audioSource.loop = false;

        if (isPlayAwake)                        { audioSource.Play(); m_isPlay = true; }

        // Recorded after setup, as the base for the global volume scaling in Update.
        oVolume = audioSource.volume;

	}
	void Start()
	{
        // Every player is moved under the transform of CSoundsManager.mLight once it starts.
        transform.parent = CSoundsManager.mLight.transform;
	}

    public string getClipName()
    {
        if (audioSource.clip == null)
        {
            return String.Empty;
        }
        
        return  audioSource.clip.name;
    }
	
	public void play()
	{
        //如果是音乐,根据音乐开关判断是否开启
        if (CSoundsManager.getInstance().musicOff && clipName.IndexOf("wav_m_") >= 0) return;
        //如果是音效,根据音效开关判断是否开启
        if (CSoundsManager.getInstance().soundOff && clipName.IndexOf("wav_m_") < 0) return;
        // Re-enabling lets Update watch the clip again after a one-shot player has turned itself
        // off.
        if (!enabled) enabled = true;
		audioSource.Play();
        m_isPlay = true;

    }

    public void stop()
    {
        m_isPlay = false;
        audioSource.Stop();
        if (!enabled) enabled = true;
    }

    public void setVolume(float _value)
    {
        audioSource.volume = _value;
    }
    /// <summary>
    /// 设置播放模式,一般播放,循环播放,实际只有audioSource.loop有效
    /// </summary>
	public void setMode(PlayerMode _mode)
	{
		playerMode = _mode;
		if (_mode == PlayerMode.LOOP) 
			audioSource.loop = true;
		else
			audioSource.loop = false;
	}

	void Update()
	{
		if (playerMode == PlayerMode.ONCE)
		{
			if (!audioSource.isPlaying)
			{
                m_isPlay = false;
				enabled = false;
			}
		}
        if (CSoundsManager.getInstance().isWeak) 
        {
            if (audioSource.volume > 0)
            {
                // Fades by 0.03 per frame. From full volume, after 34 frames the volume is no
                // longer above 0, and the next frame requests removal by the object's name.
                audioSource.volume -= 0.03f;
            }
            else
            { 
                //将自己从MAP里移除也要销毁
                CSoundsManager.getInstance().removeSound(gameObject.name);
            }
        }
        else if (!CSoundsManager.getInstance().isWeak)
        {
            // Outside the fade the volume is reset every frame, so the next Update overrides
            // setVolume while the component is enabled.
            audioSource.volume = oVolume * CSoundsManager.getInstance().gVolume;
        }
    }

}
