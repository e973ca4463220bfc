/*
 * Serializable per-level settings edited in the Inspector: spawn point, path parent objects, and
 * the waypoint lists that GameManager.Initialize fills from the children of those parents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelInfo {
    public string levelName;
    public Transform vehicleInstantiatePoint;
    public GameObject objectToTransport;
    public GameObject startingPathparent;
    public GameObject endingpathParent;
    public List<GameObject> endingPath = new List<GameObject>();
    public List<GameObject> startingPath = new List<GameObject>();
}
