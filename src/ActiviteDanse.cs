using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ActiviteDanse : MonoBehaviour
{
    [Tooltip("Paired two by two, in order")]
    public Danseur[] danseurs;
    public List<Binome> binomes = new List<Binome>();

    [Header("Durations (min, max) in seconds")]
    public Vector2 waitDuration = new Vector2(2, 6);
    public Vector2 danceDuration = new Vector2(4, 10);

    public UnityEvent onEndActivite;

    private List<float> m_timers = new List<float>();

    void Start()
    {
        for (int i = 0; i + 1 < danseurs.Length; i += 2)
        {
            Binome binome = new Binome(new Danseur[] { danseurs[i], danseurs[i + 1] }, this);
            danseurs[i].binome = binome;
            danseurs[i + 1].binome = binome;
            binomes.Add(binome);
            m_timers.Add(Random.Range(waitDuration.x, waitDuration.y));
        }
    }

    void Update()
    {
        for (int i = 0; i < binomes.Count; i++)
        {
            Binome binome = binomes[i];
            // The time counts only once the pair has reached its place
            if (binome.state == Binome.State.Move)
                continue;

            m_timers[i] -= Time.deltaTime;
            if (m_timers[i] > 0)
                continue;

            if (binome.state == Binome.State.Wait)
            {
                binome.danseurs[0].SwitchState(Danseur.State.GoingToDance);
                binome.danseurs[1].SwitchState(Danseur.State.GoingToDance);
                m_timers[i] = Random.Range(danceDuration.x, danceDuration.y);
            }
            else
            {
                binome.danseurs[0].SwitchState(Danseur.State.GoingToWait);
                binome.danseurs[1].SwitchState(Danseur.State.GoingToWait);
                m_timers[i] = Random.Range(waitDuration.x, waitDuration.y);
            }
        }
    }

    public void EndActivite()
    {
        // The pairs stay where they are
        enabled = false;
        onEndActivite.Invoke();
    }
}
