using System.Collections.Generic;
using UnityEngine;

public class AreaManager : MonoBehaviour
{
    [System.Serializable]
    public class Area
    {
        [Tooltip("The areaType of the markers that drive this source")]
        public string areaType;
        public AudioSource source;
    }

    public Area[] areas;

    private Transform m_player;
    private Dictionary<string, List<AreaMarker>> m_markers = new Dictionary<string, List<AreaMarker>>();

    void Start()
    {
        m_player = GameObject.FindGameObjectWithTag("Player").transform;

        AreaMarker[] markers = FindObjectsOfType<AreaMarker>();
        for (int i = 0; i < markers.Length; i++)
        {
            List<AreaMarker> list;
            if (!m_markers.TryGetValue(markers[i].areaType, out list))
            {
                list = new List<AreaMarker>();
                m_markers.Add(markers[i].areaType, list);
            }
            list.Add(markers[i]);
        }

        for (int i = 0; i < areas.Length; i++)
        {
            areas[i].source.loop = true;
            areas[i].source.volume = 0;
            if (!areas[i].source.isPlaying)
            {
                areas[i].source.Play();
            }
        }
    }

    void Update()
    {
        Vector3 position = m_player.position;

        for (int i = 0; i < areas.Length; i++)
        {
            // Overlapping markers of the same type: the loudest one wins
            float volume = 0;
            List<AreaMarker> list;
            if (m_markers.TryGetValue(areas[i].areaType, out list))
            {
                for (int j = 0; j < list.Count; j++)
                {
                    volume = Mathf.Max(volume, list[j].GetValue(position));
                }
            }
            areas[i].source.volume = volume;
        }
    }
}
