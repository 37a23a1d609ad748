using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  Keeps a pool of inactive copies per prefab. Every copy carries an ObjectPoolID with its pool's
///  index, so Unspawn finds the pool again.
/// </summary>
[AddComponentMenu("FruitsDash/ObjectPoolManager")]
public class ObjectPoolManager : MonoBehaviour
{
	private static ObjectPoolManager s_instance = null;
	
	private bool awaked = false;
	
	private List<GameObject> prefabs = new List<GameObject>();
	private List<List<GameObject>> pools = new List<List<GameObject>>();
	
	public static ObjectPoolManager Instance 
	{
		get 
		{
			if (s_instance == null)
			{
				ObjectPoolManager obj = FindObjectOfType(typeof (ObjectPoolManager)) as ObjectPoolManager;
				
				if (obj != null)
					obj.Awake(); // we want Awake to be called before other scripts access ObjectPoolManager.Instance

				s_instance = obj;

				if (s_instance == null && Application.isEditor)
					Debug.LogError("Could not locate an ObjectPoolManager object. You have to have exactly one ObjectPoolManager in the scene.");
			}

			return s_instance;
		}
	}
	
	void OnDestroy()
	{
		s_instance = null;
	}
	
	void Awake()
	{
		if (awaked)
			return;

		awaked = true;
		
		if (s_instance == null)
		{
			s_instance = this;
		}
	}
	
	public void New(GameObject prefab, int count)
	{
		New(prefab, count, true);
	}
	
	/// <summary>
	///  Adds count copies to the prefab's pool. With addToExisting false a prefab that already has a
	///  pool gets none, so a caller run once per block does not multiply its effects.
	/// </summary>
	public void New(GameObject prefab, int count, bool addToExisting)
	{
		int id = prefabs.IndexOf(prefab);
		if (id >= 0 && !addToExisting)
			return;
		
		if (id < 0)
		{
			id = prefabs.Count;
			prefabs.Add(prefab);
			pools.Add(new List<GameObject>());
		}
		
		for (int i = 0; i < count; i++)
		{
			pools[id].Add(Create(id));
		}
	}
	
	private GameObject Create(int id)
	{
		GameObject go = Instantiate(prefabs[id]);
		ObjectPoolID poolID = go.GetComponent<ObjectPoolID>();
		if (poolID == null)
			poolID = go.AddComponent<ObjectPoolID>();
		poolID.SetID(id);
		go.active = false;
		return go;
	}
	
	public GameObject Spawn(GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position);
	}
	
	/// <summary>
	///  Hands out an active copy at the position. An unknown prefab gets a pool, and an empty pool
	///  makes one more copy.
	/// </summary>
	public GameObject Spawn(GameObject prefab, Vector3 position)
	{
		int id = prefabs.IndexOf(prefab);
		if (id < 0)
		{
			New(prefab, 0);
			id = prefabs.IndexOf(prefab);
		}
		
		List<GameObject> pool = pools[id];
		GameObject go;
		if (pool.Count > 0)
		{
			go = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
		}
		else
		{
			go = Create(id);
		}
		
		go.transform.position = position;
		go.active = true;
		return go;
	}
	
	/// <summary>
	///  Puts the copy back inactive; a copy already back is not added twice.
	/// </summary>
	public void Unspawn(GameObject go)
	{
		ObjectPoolID poolID = go.GetComponent<ObjectPoolID>();
		if (poolID == null || poolID.GetID() == ObjectPoolID.FAILED)
		{
			go.active = false;
			return;
		}
		
		List<GameObject> pool = pools[poolID.GetID()];
		if (pool.Contains(go))
			return;
		
		go.active = false;
		pool.Add(go);
	}
	
	public void Unspawn(GameObject go, float delayTime)
	{
		StartCoroutine(DoUnspawn(go, delayTime));
	}
	
	IEnumerator DoUnspawn(GameObject go, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		Unspawn(go);
	}
}
