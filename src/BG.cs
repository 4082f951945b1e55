/*
 * Destroys this background piece once the Player-tagged object is more than 25 units past it on
 * the x axis.
 */
using System;
using UnityEngine;
[Serializable]
public class BG : MonoBehaviour
{
    public Transform tChar;
    public virtual void Start()
    {
        tChar = GameObject.FindGameObjectWithTag("Player").transform;
    }
    public virtual void Update()
    {
        if (tChar.position.x - this.transform.position.x > 25)
        {
            Destroy(gameObject);
        }
    }
}
