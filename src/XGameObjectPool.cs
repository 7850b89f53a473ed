/*
 * Recycles GameObjects by deactivating them into lists keyed by string and reactivating them on
 * request, instead of destroying and creating them. By default the key is the object's name. One
 * shared instance is created lazily through Current. ReleasePool destroys every pooled object and
 * drops that instance, so the next access to Current builds an empty pool.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class XGameObjectPool {
	// Obj Pool
	Dictionary<string, List<GameObject>> gameObjectPool = new Dictionary<string, List<GameObject>>();
 
	static XGameObjectPool current = null; 
	public static XGameObjectPool Current {
		get {
			if(current == null) {
				current = new XGameObjectPool();
			}
			
			return current;
		}
	}
	
	
	// 回收GameObject物体, 采用对象池方法
	public void DestroyToPool(GameObject target) {
		if(target == null)
			return;
		
		DestroyToPool(target, target.name);
	}
	
	public GameObject GrabFromPool (GameObject candidate, Vector3 pos = default(Vector3), Quaternion? rot = null) {
		if(candidate == null)
			return null;
		
		GameObject ret = Current.GrabFromPool(candidate.name);
		
		if(ret == null) {
			
			ret = GameObject.Instantiate(candidate, pos, rot ?? Quaternion.identity);
		} else {
			Transform retTran = ret.transform;
			retTran.position = pos;
			retTran.rotation = rot ?? Quaternion.identity;
		}
		
		// Instantiate adds a clone suffix to the name. Resetting the name keeps the key equal to
		// the prefab's, so DestroyToPool(target) files the object with its source.
		ret.name = candidate.name;
		
		return ret;
	}
	
	
	//同上
	public void DestroyToPool(GameObject target, string typeId) {
		if(target == null)
			return;
		
		//如果不存在这个种类的池子，新建
		if(!gameObjectPool.ContainsKey(typeId)) {
			
			gameObjectPool.Add(typeId, new List<GameObject>());
		}
		
		//假删掉并且存入池子
		gameObjectPool[typeId].Add(target);
		target.SetActive(false);
		
		// Moved to the scene root, keeping its world pose, so destroying a former parent does not
		// take the pooled object with it.
		target.transform.SetParent(null, true);
	}
	
	//同上
	public GameObject GrabFromPool (string typeId) {
		
		if(gameObjectPool.ContainsKey(typeId) && gameObjectPool[typeId].Count>0) {
			// The oldest pooled object is handed out first.
			GameObject target = gameObjectPool[typeId][0];
			target.SetActive(true);
			gameObjectPool[typeId].RemoveAt(0);
			
			return target;
		}
		
		return null; 
	}
	
	//一次性释放整个物体池子..!!
	public void ReleasePool () {
		
		foreach(KeyValuePair<string, List<GameObject>> kv in gameObjectPool) {
			
			foreach(GameObject mb in kv.Value) {
				
				GameObject.Destroy(mb);
			}
		}
		
		gameObjectPool = null;
		current = null;
	}
}
