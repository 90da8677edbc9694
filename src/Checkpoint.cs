/*
 * Marks a numbered restore point: in the editor, Reset and OnValidate keep its id unique among
 * loaded checkpoints, and GameDataManager calls Restore on the checkpoint whose id matches the
 * save, which fires toRestore.
 */
using UnityEngine;
using UnityEngine.Events;

public sealed class Checkpoint : MonoBehaviour
{
    public int id;
    public UnityEvent toRestore;

    private void Reset()
    {
        CheckDuplicates();
    }

    private void OnValidate()
    {
        CheckDuplicates();
    }

    private void CheckDuplicates()
    {
        Checkpoint[] checkpoints = FindObjectsOfType<Checkpoint>();

        bool complete = false;
        // The scan restarts after each bump because the new id may clash with one already passed;
        // for example, others at 0 and 1 move this one from 0 to 1, then to 2.
        while (!complete)
        {
            complete = true;
            for (int i = 0; i < checkpoints.Length; ++i)
            {
                if (checkpoints[i] == this)
                {
                    continue;
                }
                else if (id == checkpoints[i].id)
                {
                    id++;
                    complete = false;
                    break;
                }
            }
        }
    }

    void Start()
    {
        
    }

    public void Restore()
    {
        toRestore.Invoke();
    }
}
