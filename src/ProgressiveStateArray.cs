/*
 * Keeps named float states clamped to 0..100, each found by an integer hash, and lets callers set,
 * add to, compare or animate them by hash. ProgressiveStateArray runs Init on every state in Awake
 * and Update on each every frame. Each state sums this frame's share of its running animations and
 * raises onValueChanged only when the clamped value actually changes. Init must run before Animate
 * or Update, because it creates the animation list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

[System.Serializable]
public class ProgressiveState
{
    /// <summary>
    /// A concrete subclass, so that the generic UnityEvent can be serialized as a field.
    /// </summary>
    public class OnValueChangedEvent : UnityEvent<float>
	{ }

    public string name;

    /// <summary>
    /// GetState matches on this value. The named constructor fills it from Animator.StringToHash,
    /// while the default constructor leaves it 0 with an empty name.
    /// </summary>
    [Hash("name")]
	public int hash;

    [SerializeField]
    [Range(0, 100f)]
	private float m_value;

    private List<ProgressiveStateAnimation> m_animations;

    public OnValueChangedEvent onValueChanged = new OnValueChangedEvent();

    public ProgressiveState()
    {
		this.name = string.Empty;
    }

    public ProgressiveState(string name)
    {
		this.name = name;
        this.hash = Animator.StringToHash(name);
    }

    public float value
    {
        get
        {
            return this.m_value;
        }
        set
        {
            // For example, adding 10 at 95 gives 100 and fires the event. Adding again stays at
            // 100 and fires nothing.
            value = Mathf.Clamp(value, 0f, 100f);
            if(this.m_value == value) return;
            this.m_value = value;
            this.onValueChanged.Invoke(this.m_value);
        }
    }

    public void Init()
    {
		this.m_animations = new List<ProgressiveStateAnimation>();
        this.SpecificInit();
    }

    protected virtual void SpecificInit(){}
   
    public void Animate(float valueToAdd, float duration, UnityAction callback)
    {
        // A zero duration applies the change at once and calls the callback synchronously.
        if(duration == 0f)
        {
            this.value = this.value + valueToAdd;
            if(callback != null)
                callback();
            return;
        }

        ProgressiveStateAnimation animation = new ProgressiveStateAnimation(valueToAdd, duration, callback);
        this.m_animations.Add(animation);
    }

    public void Update()
    {
        if(this.m_animations.Count == 0) return;

        float val = 0f;
        // Iterating backwards lets RemoveAt drop finished animations without skipping the next
        // one.
        for (int i = this.m_animations.Count - 1; i >= 0; i--)
        {
            val += this.m_animations[i].GetValue();
            if(this.m_animations[i].IsCompleted())
                this.m_animations.RemoveAt(i);
        }

        // The summed change is applied once, so listeners fire at most once per frame however many
        // animations run.
        this.value += val;
    }

}

public class ProgressiveStateAnimation
{
    float m_value;
    float m_duration;
    float m_speed;

    float m_timer;

    UnityAction m_callback;
    public ProgressiveStateAnimation(float value, float duration, UnityAction callback)
    {
        this.m_value = value;
        this.m_duration = duration;
        this.m_callback = callback;

        // Units per second. Adding 30 over 2 s gives 15 per second.
        this.m_speed = this.m_value / this.m_duration;
    }

    public float GetValue()
    {
        if(this.IsCompleted()) return 0f;

        float dt = Time.deltaTime;

        this.m_timer += dt;

        float val = this.m_speed * dt;

        if(this.IsCompleted())
        {
            //remove late value;
            val = val - (this.m_timer - this.m_duration) * this.m_speed;
            if (m_callback != null)
                this.m_callback();
        }

        return val;
    }

    public bool IsCompleted()
    {
        return this.m_timer >= this.m_duration;
    }
}


public abstract class ProgressiveStateArray<Type> : MonoBehaviour where Type : ProgressiveState
{
	[FormerlySerializedAs("emotions")]
    public Type[] states = new Type[0];

    void Awake()
    {
        for (int i = 0; i < this.states.Length; i++)
        {
            this.states[i].Init();
        }
    }

    void Update()
    {    
        for (int i = 0; i < this.states.Length; i++)
        {
            this.states[i].Update();
        }
    }

	public float GetStateValue(int stateHash)
	{
		Type state = this.GetState(stateHash);
		// -1 marks a missing hash, since stored values never go below 0.
		return state == null ? -1f : state.value;
	}

    public bool IsStateGreaterThan(int stateHash, int value)
    {
        Type state = this.GetState(stateHash);
        // Both comparisons return false when the hash is unknown.
        return state != null && state.value > value;
    }

    public bool IsStateLessThan(int stateHash, int value)
    {
        Type state = this.GetState(stateHash);
        return state != null && state.value < value;
    }

    public void AddListener(int stateHash, UnityAction<float> call)
    {
        Type state = this.GetState(stateHash);
        if(state != null)
        {
            state.onValueChanged.AddListener(call);
        }
    }
    public void RemoveListener(int stateHash, UnityAction<float> call)
    {
        Type state = this.GetState(stateHash);
        if(state != null)
        {
            state.onValueChanged.RemoveListener(call);
        }
    }

    public void UpdateStateValue(int stateHash, float valueToAdd)
    {
        Type state = this.GetState(stateHash);
        if(state != null)
        {
            state.value += valueToAdd;
        }
    }
    public void SetStateValue(int stateHash, float value)
    {
        Type state = this.GetState(stateHash);
        if(state != null)
        {
            state.value = value;
        }
    }

	public void AnimateState(int stateHash, float valueToAdd, float duration, UnityAction callback = null)
    {
        Type state = this.GetState(stateHash);
        if(state != null)
        {
            state.Animate(valueToAdd, duration, callback);
        }    
    }

    /// <summary>
    /// Linear search. With duplicate hashes the first state wins, and null means none matched.
    /// </summary>
    public Type GetState(int hash)
    {
        for (int i = 0; i < this.states.Length; i++)
        {
            if(this.states[i].hash == hash)
            {
                return this.states[i];
            }
        }

        return null;
    }

    public void ResetAll()
    {
        for (int i = 0; i < this.states.Length; i++)
        {
            // Goes through the value property, so listeners fire for states that were not already
            // 0. Running animations keep adding afterwards.
            this.states[i].value = 0f;
        }          
    }
}
