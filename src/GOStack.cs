/*
 * Pools copies of one template GameObject. The constructor creates inactive copies up front (20 by
 * default), under a parent if one is given. Get hands out the first inactive copy, or creates a
 * new one when every copy is active. Reset deactivates them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class GOStack {
    List<GameObject> objects = new List<GameObject>();
    GameObject parent;
    GameObject template;

    public GOStack(GameObject parent, GameObject template, int size = 20){
        this.parent = parent;
        this.template = template;
        for (int i = 0; i < size; ++i) {
            objects.Add(MonoBehaviour.Instantiate(template));
            objects[i].SetActive(false);
            if (parent != null)  {
                objects[i].transform.SetParent(parent.transform);
            }
        }
    }

    public void Reset(){
        for (int i = 0; i < objects.Count; ++i) {
            objects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Get never activates the object it returns, so a caller that leaves it inactive gets the same
    /// object on the next call.
    /// </summary>
    public GameObject Get(){
        for (int i = 0; i < objects.Count; ++i) {
            if (!objects[i].activeSelf) {
                return objects[i];
            }
        }
        objects.Add(MonoBehaviour.Instantiate(template));
        if (parent != null) {
            objects[objects.Count-1].transform.SetParent(parent.transform);
        }
        return objects[objects.Count - 1];
    }
    
}
