/*
 * Pooled controller for one effect instance. Play takes parent, position, rotation, scale,
 * particle scale, layer and callback from the current CEOrder, starts the child effects,
 * particles, renderers and animations, and enables the component. While enabled and not looping,
 * Update counts lifetime; once it passes duration, Update invokes the order's callback and hands
 * the instance to CEfxManager through Recycle. A disable outside recycling queues the instance
 * with the manager, and destruction removes it from the manager's pool.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class CEController : MonoBehaviour
{
    public bool dontRecycle = false;

    private Transform m_transform;
    [DoNotToLua]
    public CEBase[] m_effects;
    [DoNotToLua]
    public Renderer[] m_renderers;
    [DoNotToLua]
    public Animation[] m_animations;
    [DoNotToLua]
    public ParticleSystem[] m_particles;

    private CEOrder m_efxOrder;
    public float duration = 2.0f;
    public bool IsLoop = false;

    /// <summary>
    /// Particle scale currently baked into the particle systems' start values; SetScaleParticle
    /// divides it out before applying a new factor.
    /// </summary>
    private float m_preScaleFactor;
    private float m_lifeTime = 0.0f;
	public bool isRecycle = false;

    public bool IsPlay
    {
        get { return enabled; }
    }
    private void Awake()
    {
        m_transform = transform;
        m_efxOrder = new CEOrder();
        m_preScaleFactor = 1.0f;
        m_lifeTime = 0.0f;
    }

    void Update()
    {
        // IsLoop instances never time out here and stay active until Stop or Recycle is called.
        if (IsLoop)
        {
            return;
        }
        m_lifeTime += Time.deltaTime;
        if (m_lifeTime > duration)
        {
            // The callback runs before Recycle, while the instance is still placed.
            if (m_efxOrder.callback != null)
            {
                m_efxOrder.callback.Invoke(m_efxOrder.param);
            }
            Recycle();
        }
    }

    void OnDisable()
    {
        // Setting enabled to false also raises this, so Stop on an instance that is neither marked
        // recycled nor dontRecycle queues it with the manager.
        if (isRecycle || dontRecycle)
        {
            return;
        }
        CEfxManager.getInstance().AddWaitRecycle(this);
    }
    void OnDestroy()
    {
        CEfxManager.getInstance().DeletePool(this);
    }
    void PlayEffect()
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            // Null entries in m_effects are skipped, and each effect's layer is set from the order
            // before it starts.
            if (m_effects[i])
            {
                m_effects[i].Layer = m_efxOrder.layer;
                m_effects[i].Play();
            }
        }

        for (int i = 0; i < m_particles.Length; i++)
        {
            m_particles[i].Play();
        }
        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].enabled = true;
        }
    }

    void ResetEffect()
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            if (m_effects[i])
            {
                m_effects[i].Stop();
            }
        }

        for (int i = 0; i < m_particles.Length; i++)
        {
            m_particles[i].Stop();
        }
        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].enabled = false;
        }
    }

    void PlayAnim()
    {
        for (int i = 0; i < m_animations.Length; i++)
        {
            m_animations[i].Play();
        }
    }

    public void RePlay()
    {
        // Stopping first makes Play restart every part from the beginning.
        ResetEffect();
        Play();
    }
    public void Play()
    {
		// Play clears the recycled mark, so an instance taken back from the pool can be recycled
		// again.
		isRecycle = false;
        m_transform.parent = m_efxOrder.parent;
        m_transform.localPosition = m_efxOrder.pos;
        m_transform.localEulerAngles = m_efxOrder.Euler;
        m_transform.localScale = m_efxOrder.scale;
        // Particle scale is applied before the systems start playing.
        SetScaleParticle(m_efxOrder.particlesScale);
        PlayEffect();
        PlayAnim();
        m_lifeTime = 0.0f;
        this.enabled = true;

        // The layer is switched last, and only when the object is not already on the order's
        // layer.
        if (gameObject.layer != LayerMask.NameToLayer(m_efxOrder.layer))
            Util.ChangeLayer(m_transform.gameObject, m_efxOrder.layer);
    }

    public void Stop()
    {
        ResetEffect();
        this.enabled = false;
    }

    public void PlayByFn(EVENT_ELEMENT pCallback = null)
    {
        // The callback is stored on the current order and stays there for later plain Play calls
        // until it is replaced.
        m_efxOrder.callback = pCallback;
        Play();
    }

    public void Recycle()
    {
        // dontRecycle instances are only stopped, and instances already marked recycled are left
        // alone.
        if (dontRecycle)
        {
            Stop();
            return;
        }
		if (isRecycle)
			return;
        CEfxManager.getInstance().Recycle(this);
    }

    /// <summary>
    /// Rescales start size, speed and rotation relative to the previous factor. For example, with a
    /// previous factor of 1 and a start size of 0.5, a factor of 2 gives 1.0; a later factor of 0.5
    /// gives 0.5 * (1.0 / 2) = 0.25. An equal factor returns early.
    /// </summary>
    public void SetScaleParticle(float pScale)
    {
        if (m_preScaleFactor == pScale)
        {
            return;
        }

        ParticleSystem particle = null;
        for (int i = 0; i < m_particles.Length; ++i)
        {
            particle = m_particles[i];
			particle.startSize = pScale * (particle.startSize / m_preScaleFactor);
			particle.startSpeed = pScale * (particle.startSpeed / m_preScaleFactor);
			particle.startRotation = pScale * (particle.startRotation / m_preScaleFactor);
        }
        m_preScaleFactor = pScale;
    }

    public Transform Trans
    {
        get { return m_transform; }
    }
    public string Layer
    {
        set
        {
            m_efxOrder.layer = value;
        }
        get
        {
            return m_efxOrder.layer;
        }
    }
    public string Key
    {
        get
        {
            return m_efxOrder.key;
        }
    }
    public CEOrder EfxOrder
    {
        set { m_efxOrder = value; }
        get { return m_efxOrder; }
    }
}
