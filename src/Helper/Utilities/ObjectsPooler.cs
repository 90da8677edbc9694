/*
 * Keeps a scene-wide pool of inactive prefab instances and hands them out by prefab name, instead
 * of creating and destroying objects. m_objects holds one list for each entry of m_pools at the
 * same index, and Awake fills each list with that pool's instances count. Instantiate activates
 * and detaches a free object, growing the pool by another batch when all are in use. Destroy parks
 * an object back under the pooler, inactive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helper.Utilities
{
	public class ObjectsPooler : MonoBehaviour
	{
		[System.Serializable]
		public class Pool
		{
			public GameObject prefab;
			public int instances = 10;
		}
		
		private static ObjectsPooler m_instance;
		[SerializeField]
		private Pool[] m_pools;
		
		private List<List<GameObject>> m_objects;
		
		public static ObjectsPooler instance
		{
			get
			{
				if(m_instance == null)
				{
					m_instance = FindObjectOfType<ObjectsPooler>();
					
					if(m_instance == null)
						m_instance = new GameObject("Pooler").AddComponent<ObjectsPooler>();
				}
				
				return m_instance;
			}
		}
		
		public Pool[] pools
		{
			get { return m_pools; }
		}
		
		private void Awake()
		{
			// The first pooler to wake becomes the shared instance, and any later one destroys its
			// own GameObject before building pools.
			if(m_instance == null)
				m_instance = this;
			else if(m_instance != this)
			{
				DestroyImmediate(gameObject);
				return;
			}
			
			Initialize();
		}
		
		private void Initialize()
		{
			m_objects = new List<List<GameObject>>();
            for (int i = 0; i < m_pools.Length; ++i)
			{
				m_objects.Add(new List<GameObject>());
				for(int j = 0; j < m_pools[i].instances; ++j)
				{
					m_objects[i].Add(Object.Instantiate(m_pools[i].prefab));
					m_objects[i][j].transform.SetParent(transform);
					m_objects[i][j].SetActive(false);
				}
			}
		}
		
		public GameObject Instantiate(string name)
		{
			int index = FindObjectByName(name);
			if(index == -1)
			{
				Debug.LogWarning("[" + GetType() + "] " + this.name + " : " + name + " doesn't exist.");
				return null;
			}
				
			for(int i = 0; i < m_objects[index].Count; ++i)
			{
				// An active object counts as in use, so a handed-out object becomes free again
				// only once it is deactivated, for example by Destroy.
				if(m_objects[index][i].activeSelf)
					continue;
				
				m_objects[index][i].SetActive(true);
				m_objects[index][i].transform.SetParent(null);
				// DontRequireReceiver lets objects without an OnPoolEnable method be pooled
				// without an error.
				m_objects[index][i].SendMessage("OnPoolEnable", null, SendMessageOptions.DontRequireReceiver);
				return m_objects[index][i];
			}
			
			// Example: with instances 10 and all 10 in use, this adds 10 more for a total of 20,
			// and the recursive call returns the eleventh object.
			InstantiateNewWave(name);
			return Instantiate(name);
		}
		
		public void Destroy(GameObject toDestroy)
		{
			// The object is not checked against the pools; any GameObject passed in is reparented
			// under the pooler and hidden.
			toDestroy.transform.SetParent(transform);
			toDestroy.SetActive(false);
		}
		
		private int FindObjectByName(string name)
		{
			for(int i = 0; i < m_pools.Length; ++i)
			{
				// The first pool whose prefab name matches wins, so a later pool with the same
				// prefab name is never used.
				if(m_pools[i].prefab.name == name)
					return i;
			}
			
			return -1;
		}
		
		private void InstantiateNewWave(string name)
		{
			int index = FindObjectByName(name);
			for(int i = 0; i < m_pools[index].instances; ++i)
			{
				m_objects[index].Add(Object.Instantiate(m_pools[index].prefab));
				m_objects[index][m_objects[index].Count - 1].transform.SetParent(transform);
				m_objects[index][m_objects[index].Count - 1].SetActive(false);
			}
		}
	}
}
