/*
 * Pools UIParticles entries for ClickableText. GetParticule hands out the first entry not marked
 * used, or instantiates particlePrefab under this object and adds a new entry. Entries return to
 * the pool when their end effect stops or when the language changes. Each entry wraps the
 * instance's transform, the ParticleSystem on its first child and an end ParticleSystem on its
 * second child, so the prefab needs both children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIParticlesManager : MonoBehaviour
{

	public GameObject particlePrefab;
	public List<UIParticles> particles;
	public int count;
	public bool initialized;
	[System.Serializable]
	public class UIParticles
	{
		public UIParticlesManager manager;
		public Transform transform;
		public ParticleSystem system;
		/// <summary>
		/// Shape module handles; writing scale through them changes the shape of the underlying
		/// particle system.
		/// </summary>
		ParticleSystem.ShapeModule shape;
		public bool used;
		public ParticleSystem end_system;
		ParticleSystem.ShapeModule end_shape;

		public UIParticles(UIParticlesManager owner, GameObject prefab)
		{
			this.manager = owner;
			this.transform = prefab.transform;
			this.system = prefab.transform.GetChild(0).GetComponent<ParticleSystem>();
			this.end_system = prefab.transform.GetChild(1).GetComponent<ParticleSystem>();


            // Starts used because GetParticule hands the entry out at once.
            used = true;

            shape = system.shape;
            end_shape = end_system.shape;
		}

		public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }
		public Vector3 scale { get { return shape.scale; } set { shape.scale = value; } }

		public void OnEnd()
		{
			system.Stop();
			this.end_system.Play();
			// The end effect takes the main effect's shape scale, so both cover the same area.
			end_shape.scale = shape.scale;
			// The coroutine runs on the manager because this wrapper is not a MonoBehaviour. The
			// entry is freed only after the end system stops playing.
			manager.StartCoroutine(WaitEnd());
		}
		IEnumerator WaitEnd()
		{
			while (this.end_system.isPlaying)
			{
				yield return null;
			}
			used = false;
		}
	}

    public bool usedOnLastFrame = false;
    Canvas canvas;
    public void Awake()
    {
        Language.OnChange += OnLanguageChange;
        OnLanguageChange(Language.index);

        canvas = GetComponentInChildren<Canvas>();
    }
    public void OnDestroy()
    {
        Language.OnChange -= OnLanguageChange;
    }
    public void OnLanguageChange(int LanguageIndex)
    {
        // reset particles
        for (int i = 0; i < particles.Count; i++)
        {
            // Frees every entry for reuse without stopping its particle systems.
            particles[i].used = false;
        }
    }
    void LateUpdate()
    {
    }

    public UIParticles GetParticule()
    {
        // instaciate if no one unsused
        for (int i = 0; i < particles.Count; i++)
        {
            // The first free entry is reused before anything new is instantiated.
            if (!particles[i].used)
            {
                particles[i].used = true;
                return particles[i];
            }
        }
        GameObject particle = Instantiate(particlePrefab);
        particle.transform.SetParent(this.transform);
        UIParticles retour = new UIParticles(this, particle);
        this.particles.Add(retour);
        return retour;
    }
}
