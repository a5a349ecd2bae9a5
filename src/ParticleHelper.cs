/*
 * Pooled wrapper around a particle effect hierarchy. It caches the hierarchy's legacy emitters,
 * particle systems and transforms, plays them all on Emit, and hands itself back through
 * OnPoolObjectReturn when finished. Emit chooses how the end is detected: a fixed timer, polling
 * until no particles remain, or, for a looping effect without a duration, waiting for
 * DestroyParticle. DestroyParticle deactivates and returns the object, lets looping particles fade
 * out when possible, and notifies the owner once. The other methods move, resize, relayer or
 * re-shade the live particles.
 */
using UnityEngine;
using System.Collections;

public class ParticleHelper : PoolObject<ParticleHelper> {

    [SerializeField]
    bool _looping;
    [Tooltip("Particle duration. Set to 0, check all particle systems alive.")]
    [SerializeField]
    float _duration = 0; // Default:Check Particle Alive.

    public bool IsLooping
    {
        get
        {
            return _looping;
        }
    }

    public float Duration
    {
        get
        {
            return _duration;
        }
    }


    ParticleEmitter[] _emitters;
    ParticleSystem[] _particles;
    /// <summary>
    /// Includes this object's own transform as well as its descendants.
    /// </summary>
    Transform[] _allTransforms;

    IParticleOwner _owner = null;

    public IParticleOwner Owner
    {
        set
        {
            _owner = value;
        }
    }

    public ParticleSystem[] Particles
    {
        get
        {
            return _particles;
        }
    }

    void Awake()
    {
        useGUILayout = false;
        // Awake runs when the prefab is instantiated, before the pool calls InitPoolObject, so the
        // transform is fetched here as well.
        if (null == _transform)
            _transform = GetComponent<Transform>(); 

        // The default overload skips components that are inactive at this moment, so children
        // disabled in the prefab are never cached.
        _emitters = GetComponentsInChildren<ParticleEmitter>();
        _particles = GetComponentsInChildren<ParticleSystem>();
        _allTransforms = GetComponentsInChildren<Transform>();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        _emitters = null;
        _particles = null;
        _allTransforms = null; 
        _transform = null;

		_owner = null;
    }



    void Emit()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < _emitters.Length; ++i)
            _emitters[i].emit = true;

        // Play(false) skips children, because every system in the hierarchy is already in
        // _particles and is played on its own.
        for (int i = 0; i < _particles.Length; ++i)
            _particles[i].Play(false);

        // Examples of the chosen finish: not looping with duration 0 uses CheckAlive. A duration
        // of 2 uses CheckDuration, looping or not. Looping with duration 0 schedules nothing, so
        // DestroyParticle must be called. A negative duration on a non-looping effect picks
        // CheckDuration, which ends on its first frame.
        if (_looping == false || 0.0f < _duration)
        {
            if (_duration == 0.0f)
            {
                StartCoroutine(CheckAlive());
            }
            else
            {
                StartCoroutine(CheckDuration());
            }
        }
    }

    public void SetDuration(float duration)
    {
        _duration = duration;
    }

    public void Emit(Vector3 position, Quaternion rotation)
    {
        _transform.position = position;
        _transform.rotation = rotation;
        Emit();
    }

    public void EmitLocal(Vector3 position, Quaternion rotation)
    {
        _transform.localRotation = rotation;
        _transform.localPosition = position;
        Emit();
    }

    public void EmitNonPosition()
    {
        Emit();
    }

    public void DestroyParticle(bool bClear)
    {
        if (bClear)
        {
            Clear();
        }

        // With bClear true, the particles are cleared first and the effect is returned at once in
        // the else branch. A non-looping effect is also returned at once. Only an uncleared
        // looping effect gets the fade-out path.
        if (false == bClear && _looping)
        {
            for (int i = 0; i < _emitters.Length; ++i)
                _emitters[i].emit = false;

            for (int i = 0; i < _particles.Length; ++i)
                _particles[i].Stop();

            // If a parent is inactive, this object cannot become active in the hierarchy and a
            // coroutine could not start. In that case it is returned to the pool immediately
            // instead of fading out.
            if (false == gameObject.activeInHierarchy && gameObject.activeSelf == true)
            {
                gameObject.SetActive(false);

                if (null != OnPoolObjectReturn)
                    OnPoolObjectReturn(this);

                if (null != _owner)
                {
                    _owner.OnParticleCompleted(this);
                    _owner = null;
                }

                return;
                
            }

            gameObject.SetActive(true);
            // Emission has stopped, so the coroutine waits for the remaining particles to die
            // before returning the object.
            StartCoroutine(ClearLoopingSmoothly());
        }
        else
        {
            gameObject.SetActive(false);

            if (null != OnPoolObjectReturn)
                OnPoolObjectReturn(this); 
        }

        // The owner hears about completion once, either after an immediate return or as soon as a
        // fade-out starts. The owner is then cleared so a later call does not notify it again.
        if (null != _owner)
        {
            _owner.OnParticleCompleted(this);
            _owner = null; 
        }
    }

    public void MoveDiff(Vector3 diff)
    {
        foreach (ParticleEmitter emitter in _emitters)
        {
            // emitter.particles returns a copy of an array of structs, so positions are edited in
            // the copy and then written back.
            Particle[] particles = emitter.particles;
            if (0 < particles.Length)
            {
                for (int i = 0; i < particles.Length; ++i)
                {
                    particles[i].position += diff;
                }

                emitter.particles = particles;
            }
        }

        foreach (ParticleSystem system in _particles)
        {
            // Sized to the current particle count so GetParticles can fill in every live particle.
            // A new array is allocated for each system on every call.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[system.particleCount]; 
            int count = system.GetParticles(particles);
            if (0<count)
            {
                for (int i = 0; i < count; ++i)
                {
                    particles[i].position += diff; 
                }

                system.SetParticles(particles, count);  
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < _emitters.Length; ++i)
            _emitters[i].ClearParticles();
        for (int i = 0; i < _particles.Length; ++i)
        {
            _particles[i].Stop();
            // Clear(false) acts on this system only; every child system is cleared in its own
            // iteration.
            _particles[i].Clear(false);
        }
    }

    public void ChangeLayer(int layer)
    {
        // Relayers every transform cached in Awake, including the root.
        for (int i = 0; i < _allTransforms.Length; ++i)
        {
            _allTransforms[i].gameObject.layer = layer;
        }
    }

    void LoadShaderAll()
    {
        for (int i = 0; i < _allTransforms.Length; ++i)
        {
            // Each cached transform handles its direct children, so every child whose parent is
            // cached is reached once. The root itself never gets SetShader.
            LoadShaderChild(_allTransforms[i]);
        }
    }

    void LoadShaderChild(Transform trans)
    {
        for (int i = 0; i < trans.childCount; ++i)
        {
            GameObject obj = trans.GetChild(i).gameObject;
            RendererHelper.SetShader(obj);

            ParticleSystem system = obj.GetComponent<ParticleSystem>();
            if (null != system)
            {
                LoadShader(system);
            }
        }
    }

    void LoadShader(ParticleSystem particleSystem)
    {
        for (int i = 0; i < _particles.Length; ++i)
        {
            // Reading .material gives this renderer its own material instance, so the shader swap
            // does not change the shared asset.
            Material particleMaterial = particleSystem.GetComponent<ParticleSystemRenderer>().material;
            if (null != particleMaterial)
            {
                // Looks the shader up again by its own name, which binds the material to whatever
                // shader Shader.Find resolves in the running player.
                particleMaterial.shader = Shader.Find(particleMaterial.shader.name);
            }
        }
    }

    IEnumerator CheckAlive()
    {
        while (true)
        {
            bool bAlive = false;

            // Legacy emitters are checked first, and any live particle there skips the system
            // checks for this frame.
            for (int i = 0; i < _emitters.Length; ++i)
            {
                if (0 < _emitters[i].particleCount)
                {
                    bAlive = true;
                    break;
                }
            }

            if (false == bAlive)
            {
                for (int i = 0; i < _particles.Length; ++i)
                {
                    if (_particles[i].IsAlive())
                    {
                        bAlive = true;
                        break;
                    }
                    else
                    {
                        // Systems found dead before the first live one are stopped and cleared
                        // along the way. The loop ends only when no system is alive.
                        _particles[i].Stop();
                        _particles[i].Clear(false);
                    }
                }

                if (false == bAlive)
                    break;
            }

            yield return null;
        }

        // DestroyParticle(false) returns a non-looping effect at once and lets a looping one fade
        // out.
        DestroyParticle(false);
    }

    IEnumerator CheckDuration()
    {
        float accruedTime = 0;
        while (true)
        {
            accruedTime += Time.deltaTime;
            // Time.deltaTime is scaled time, so a timeScale of 0 also pauses the countdown. A
            // 1.5-second duration at 60 frames per second ends after about 90 frames.
            if (accruedTime >= _duration)
                break;

            yield return null;
        }

        DestroyParticle(false);
    }


    IEnumerator ClearLoopingSmoothly()
    {
        while (true)
        {
            int i = 0;
            for (i = 0; i < _emitters.Length; ++i)
            {
                if (0 < _emitters[i].particleCount)
                    break;
            }

            // i reaching the array length means no emitter still holds a particle. The systems are
            // then checked the same way.
            if (_emitters.Length == i)
            {
                for (i = 0; i < _particles.Length; ++i)
                {
                    if (0 < _particles[i].particleCount)
                        break;
                }

                if (_particles.Length == i)
                    break;
            }

            yield return null; 
        }

        // Runs only once every emitter and system reports a particle count of 0.
        gameObject.SetActive(false);

        if (null != OnPoolObjectReturn)
            OnPoolObjectReturn(this); 
    }

    public void ReSizeParticleToCircle(float size)
    {
        for (int i = 0; i < _particles.Length; ++i)
        {
            ParticleSystem particleColl = _particles[i];

            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleColl.particleCount];
            int c = particleColl.GetParticles(particles);
            for (int j = 0; j < c; j++)
            {
                // Only particles alive now get the upward velocity. The startSize change affects
                // particles emitted later.
                particles[j].velocity = new Vector3(0, size, 0);
            }

            particleColl.SetParticles(particles, c);

            _particles[i].startSize = size;
        }
    }

    public void ReSizeParticleToRact(Vector2 harfSize, float angle)
    {
        for (int i = 0; i < _particles.Length; ++i)
        {
            ParticleSystem particleColl = _particles[i];

            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleColl.particleCount];
            int c = particleColl.GetParticles(particles);
            for (int j = 0; j < c; j++)
            {
                // For harfSize (2, 1.5) and angle 0.5, live particles move at (0, 4.5, 0). New
                // particles start at size 2 and rotation 0.5, which ParticleSystem reads as
                // radians.
                particles[j].velocity = new Vector3(0, harfSize.y * 3, 0);
            }

            particleColl.SetParticles(particles, c);

            _particles[i].startSize = harfSize.x;
            _particles[i].startRotation = angle;
        }
    }

    public void ReSizeParticleToArc(Vector2 harfSize, float angle)
    {
        for (int i = 0; i < _particles.Length; ++i)
        {
            ParticleSystem particleColl = _particles[i];

            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleColl.particleCount];
            int c = particleColl.GetParticles(particles);
            for (int j = 0; j < c; j++)
            {
                // Same steps and results as ReSizeParticleToRact.
                particles[j].velocity = new Vector3(0, harfSize.y * 3, 0);
            }

            particleColl.SetParticles(particles, c);

            _particles[i].startSize = harfSize.x;
            _particles[i].startRotation = angle;
        }
    }
}
