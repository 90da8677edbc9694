/*
 * Pairs two Danseur components and derives a pair state from theirs. Each dancer calls
 * CheckDanseursState when it reaches Dance or Waiting. Through the shared ActiviteDanse, the
 * activity ends once a check finds exactly six pairs in Dance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Binome {
    public State state;
    public Danseur[] danseurs = new Danseur[2];

    private ActiviteDanse activiteDanse;

    public enum State
    {
        Wait,
        Dance,
        Move
    }

    public Binome(Danseur[] danseurs, ActiviteDanse activiteDanse)
    {
        state = State.Wait;
        this.danseurs = danseurs;
        this.activiteDanse = activiteDanse;
    }

    public void CheckDanseursState()
    {
        // Dance
        if (danseurs[0].state == Danseur.State.Dance && danseurs[1].state == Danseur.State.Dance)
        {
            state = State.Dance;

            List<Binome> dBinome = activiteDanse.binomes.Where(x => x.state == State.Dance).ToList();

            // The comparison is exact, so EndActivite runs only when a check sees six dancing
            // pairs, for example when this pair becomes the sixth.
            if (dBinome.Count == 6)
            {
                activiteDanse.EndActivite();
            }
        }


        // Wait
        if (danseurs[0].state == Danseur.State.Waiting && danseurs[1].state == Danseur.State.Waiting) 
        { 
            state = State.Wait;
        }
    }
}
