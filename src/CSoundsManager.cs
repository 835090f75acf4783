/*
 * Plays sounds by asset name through a singleton on the main camera that caches one SoundPlayer
 * per name. playSound plays a cached player, or starts an asynchronous load through
 * CResourceManager; lAsynCallBack then caches and plays the result. PlaySoundByResource loads from
 * Resources synchronously instead. Names containing "wav_m_" count as background music: the last
 * one played is kept in m_curBGMusic for RePlay, StopMusic and StopAllSound, and soundOff does not
 * block them. getInstance also captures the light object that ClearWavGameObject searches.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;
using LuaInterface;
[CustomLuaClass]
public class CSoundsManager : MonoBehaviour
{
    private static CSoundsManager m_instance = null;



    public static CSoundsManager getInstance()
    {
        if (m_instance == null)
        {

            GameObject g = CCameraControl.GetInstance().mainCamera.gameObject;
            // mLight is assigned only on this creation path; an instance that registers itself in
            // Awake leaves it unset.
            mLight = CCameraControl.GetInstance().mLight;
            m_instance = g.AddComponent<CSoundsManager>();      
            
		}
		
		return m_instance;
    }

    [DoNotToLua]
    public static void RemoveInstance()
    {
        m_instance = null;
    }

    public bool musicOff = false;
    public bool soundOff = false;//声效可关闭
    public float gVolume = 1.0f;
    Dictionary<string, SoundPlayer> m_dicAudio = new Dictionary<string, SoundPlayer>();

    public void playSound(string _name)
    {
        // Null, empty and the literal string "nil" are ignored.
        if( string.IsNullOrEmpty(_name) || _name == "nil" )
        {
            return;
        }

          //指定某个音效取缓存，其它如技能都要执行的
          if( this.soundOff && _name.IndexOf("wav_m_") < 0 )
          {
              return;
          }

        if( m_dicAudio.ContainsKey(_name) )
        {
            SoundPlayer sound = m_dicAudio[_name];
            if( sound != null ) 
            {
                sound.play();
            }

            // A cached music name becomes the current background music again each time it is
            // played.
            CacheScenesAudioName(_name);

        }
        else
        {
            // Uncached names are loaded asynchronously, and lAsynCallBack plays them on arrival.
            // Two requests before the first load finishes start two loads.
            CResourceManager.GetInstance().LoadAsyn(_name,
                                                    new EVENT_ELEMENT(lAsynCallBack),
                                                    CResourceManager.priority.importance,null,true,true);
        }

    }

    //缓存播放的背景音乐
    private void CacheScenesAudioName(string name)
    {
        if( !string.IsNullOrEmpty(name) && name.IndexOf("wav_m_") > -1 )
        {
            m_curBGMusic = m_dicAudio[name];
        }
    }


    //播放加载玩的音效，并记录起来，需要的时候可以调用，从而提高效率；但是造成内存资源的浪费；
    private void lAsynCallBack(object oInfo)
    {
        CAssetInfo info = (CAssetInfo)oInfo;
        if( info.data != null )
        {
            // An entry that already exists under this name is destroyed first, so the Add below
            // cannot hit a duplicate key.
            if(m_dicAudio.ContainsKey(info.name))
            {
                this.removeSound(info.name);
            }

            GameObject sound_Go = (GameObject)info.data;
            if(sound_Go != null)
            {
                SoundPlayer sound = sound_Go.GetComponent<SoundPlayer>();
                
                
                // Only assets with a SoundPlayer and an assigned clip are cached and played; other
                // loaded objects are not kept in the dictionary.
                if(sound != null && sound.audioSource.clip != null)
                {
                    m_dicAudio.Add(info.name, sound);
                    sound.play();

                    CacheScenesAudioName(info.name);
                    
                }
            }
            
        }
    }

    //释放指定的加载的音效
    public void removeSound(string _name)
    {
        if(m_dicAudio.ContainsKey(_name))
        {
            // Destroy takes effect at the end of the frame, but the entry is removed at once.
            Destroy( m_dicAudio[_name].gameObject );
            m_dicAudio.Remove(_name);
        }
    }

    
    //停止指定音效
    public void stopSound(string _name)
    {
        if (string.IsNullOrEmpty(_name) || _name == "nil")
        {
            return;
        }

        if (m_dicAudio.ContainsKey(_name))
        {
            SoundPlayer sound = m_dicAudio[_name];
            if (sound != null)
            {
                sound.stop();
            }
        }
    }


    //设置指定音效的音量大小
    public void setSoundVolume(string _name, float _value)
    {
        if(m_dicAudio.ContainsKey(_name))
        {
            SoundPlayer sound = m_dicAudio[_name];
            if(sound != null)
            {
                sound.setVolume(_value);
            }
        }
    }

    [DoNotToLua]
    public SoundPlayer getSound(string _name)
    {
        if(m_dicAudio.ContainsKey(_name))
        {
            return m_dicAudio[_name];
        }
        else
            return null;
    }

    [DoNotToLua]
    public void release()
    {
        // Keys are gathered first because removing entries inside the foreach would break the
        // enumeration. Only entries whose isPlay is true are released.
        List<string> removeKeys = new List<string>();
        foreach( KeyValuePair<string, SoundPlayer> kvp in m_dicAudio )
        {
            if (kvp.Value.isPlay)
            {
                removeKeys.Add(kvp.Key);
            }
            
        }


        for ( int i = 0; i < removeKeys.Count; i++ )
        {
            removeSound(removeKeys[i]);
        }

        removeKeys.Clear();
    }

    //清除所有音效数据
    public void clear()
    {
        // This drops the references without destroying the players, and m_curBGMusic keeps its
        // reference.
        m_dicAudio.Clear();
    }

    void Awake()
    {
        if (m_instance == null)
        {
            // The first instance to wake registers itself unless getInstance has already set one.
            m_instance = this;
        }

    }



    public void StopAll()
    {
        foreach (string item in m_dicAudio.Keys)
        {
            SoundPlayer sound = m_dicAudio[item];

            if (sound != null)
            {
                sound.stop();
            }
        }

    }

    /// <summary>
    /// 停止播放所有的非背景音乐
    /// </summary>
    public void StopAllSound()
    {
        foreach (string item in m_dicAudio.Keys)
        {
            // The music entry is recognised by its dictionary key matching its clipName.
            if (m_curBGMusic != null && item == m_curBGMusic.clipName)
            {
                continue;
            }

            SoundPlayer sound = m_dicAudio[item];

            if (sound != null)
            {
                sound.stop();
            }
        }

    }

    /// <summary>
    /// 重新播放背景音乐
    /// </summary>
    public void RePlay()
    {
        if (m_curBGMusic != null)
        {
            m_curBGMusic.play();
        }

    }

    //停止背景音乐
    public void StopMusic()
    {
        if (m_curBGMusic == null)
        {
            return;
        }
        m_curBGMusic.stop();
    }


    //保存背景音乐的复用
    private SoundPlayer m_curBGMusic = null;

    public bool isWeak = false;

    public static GameObject mLight;
    public void SetSoundWeak(bool isWeak)
    {
        // The flag is set on the singleton, which is not necessarily this instance.
        getInstance().isWeak = isWeak;
    }

    /// <summary>
    /// 清空头上的所有脚部的声音组件
    /// </summary>
    public void ClearWavGameObject()
    {
        // The true argument includes inactive children. DestroyImmediate removes them at once, so
        // any cached entries for these players then refer to destroyed objects.
        SoundPlayer[] tAloneSound = mLight.transform.GetComponentsInChildren<SoundPlayer>(true);

        if (tAloneSound == null || tAloneSound.Length == 0)
        {
            return;
        }

        for (int j = 0, k = tAloneSound.Length; j < k; j++)
        {
            DestroyImmediate(tAloneSound[j].gameObject);
        }

    }

    public void PlaySoundByResource(string pStrSoundName)
    {
        SoundPlayer tSound = null;
        if (m_dicAudio.ContainsKey(pStrSoundName))
        {
            tSound = m_dicAudio[pStrSoundName];
        }
        else
        {
            // The prefab is loaded from the Resources folder "wav/" plus the name and cached under
            // that name. This path skips the soundOff check.
            GameObject tObj =(GameObject)Instantiate(Resources.Load( "wav/"+pStrSoundName));
            tSound = tObj.GetComponent<SoundPlayer>();
            tSound.name = pStrSoundName;
            m_dicAudio.Add(pStrSoundName, tSound);
        }
        tSound.play();
    }
}
