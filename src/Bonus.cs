/*
 * On touching a Floor- or Player-tagged collider, spawns the goPartic prefab 0.3 units above its
 * own position and then destroys its own object.
 */
using System;
using UnityEngine;
[Serializable]
public class Bonus : MonoBehaviour
{
    public GameObject goPartic;
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
    }
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Floor" || collision.transform.tag == "Player")
        {
            Instantiate(goPartic, this.transform.position + new Vector3(0, 0.3f, 0), collision.transform.rotation);
            Destroy(gameObject);
        }
    }
}
