/*
 * On Awake, creates a copy of prefab for each count up to instances. Each copy is parented under
 * this object, its transform is reset, and its active state is set to startActive.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour
{
    public GameObject prefab;
    public int instances;
    public bool startActive;

    private void Awake()
    {
        for (int i = 0; i < instances; i++)
        {
            var instance = Instantiate(prefab);
            instance.transform.SetParent(transform);
            instance.transform.Reset();
            instance.SetActive(startActive);
        }
    }
}
