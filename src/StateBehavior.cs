/*
 * Base component that watches one Animator layer. It calls OnStateEnter and then BehaviorUpdate
 * each frame while the layer's current state matches the stored hash, and OnStateExit on the first
 * frame it no longer does.
 */
using UnityEngine;

public abstract class StateBehavior : MonoBehaviour{

    protected Animator animator     { get { return m_animator; } }

    [SerializeField]
    private Animator m_animator;
    [Hash("m_stateName")]
    [SerializeField]
    private int m_stateHash;
    [SerializeField]
    private int m_indexLayer;

    private bool m_entered;


    void Reset()
    {
        this.m_animator = this.transform.GetNearestComponent<Animator>();
    }

    void Awake()
    {
        this.SpecificAwake();
    }

    protected virtual void SpecificAwake(){

    }

    void Update()
    {
        // fullPathHash is the hash of the layer-qualified path, so m_stateHash must be built from
        // the full path, not the short state name.
        if(this.m_animator.GetCurrentAnimatorStateInfo(this.m_indexLayer).fullPathHash == this.m_stateHash)
        {
            if (!this.m_entered)
            {
                this.m_entered = true;
                this.OnStateEnter();
            }
            
            // Also runs on the entering frame, right after OnStateEnter.
            this.BehaviorUpdate();
        }
        else if (this.m_entered)
        {
            this.m_entered = false;
            this.OnStateExit();
        }
    }

    protected virtual void OnStateEnter()
    {
        
    }

    protected virtual void OnStateExit()
    {
        
    }
    
    protected virtual void BehaviorUpdate()
    {

    }
}
