/*
 * Supplies player body objects and tears down the scene objects it holds. For each body type,
 * LoadBody takes the inspector object. If that slot is empty, it instead instantiates what
 * ResourceSwitcher loads from Prefabs/Player/ plus the type name. The first call stores that
 * object as a template and returns the template itself; later calls return clones of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CHierarchy : MonoBehaviour
{
    public GameObject obSoundRoot;
    private List<GameObject> _UNIT_;
    public GameObject[] obUnit = new GameObject[1];
    public Camera camMain;
    public Camera camSub;
    public Camera camUI;

    private void Awake()
    {
        this._UNIT_ = new List<GameObject>();
        // One empty cache slot per usable body type; Max is not a type and gets no slot.
        for (byte i = 0; i < 1; i = (byte) (i + 1))
        {
            GameObject item = null;
            this._UNIT_.Add(item);
        }
    }

    public GameObject LoadBody(E_BODY _BODY_TYPE, bool _IS_OBJECT_POOLING_)
    {
        if (this._UNIT_[(int) _BODY_TYPE] == null)
        {
            GameObject obj2 = this.obUnit[(int) _BODY_TYPE];
            if (obj2 == null)
            {
                string path = "Prefabs/Player/" + _BODY_TYPE.ToString();
                UnityEngine.Object _OBJECT = ResourceSwitcher.Load(path, typeof(GameObject));
                obj2 = (GameObject) UnityEngine.Object.Instantiate(_OBJECT);
            }
            return (this._UNIT_[(int) _BODY_TYPE] = obj2);
        }
        // Repeat calls clone the cached template, so the first caller holds the template object
        // and later callers hold copies.
        return (GameObject) UnityEngine.Object.Instantiate(this._UNIT_[(int) _BODY_TYPE]);
    }

    public void NoneUnitDestroy()
    {
        // Destroys inspector objects whose body type was never loaded.
        for (byte i = 0; i < this.obUnit.Length; i = (byte) (i + 1))
        {
            if (this._UNIT_[i] == null)
            {
                UnityEngine.Object.Destroy(this.obUnit[i]);
                this.obUnit[i] = null;
            }
        }
    }

    private void OnDestroy()
    {
        for (byte i = 0; i < this.obUnit.Length; i = (byte) (i + 1))
        {
            if (this.obUnit[i] != null)
            {
                UnityEngine.Object.Destroy(this.obUnit[i]);
                this.obUnit[i] = null;
            }
        }
        this.obUnit = null;
        UnityEngine.Object.Destroy(this.obSoundRoot);
        // Forces a garbage collection after releasing the references.
        GC.Collect();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public enum E_BODY
    {
        Unit01,
        Max
    }
}
