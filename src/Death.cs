/*
 * Follows the player from behind so the x gap never exceeds 9 units, and activates pnlThugLife
 * once the player falls more than 2 units behind it.
 */
using System;
using UnityEngine;
[Serializable]
public class Death : MonoBehaviour
{
    public Transform tCharacter;
    public GameObject pnlThugLife;
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        if (tCharacter.position.x - this.transform.position.x > 9)
        {
            Vector3 vPosition = this.transform.position;
            vPosition.x = tCharacter.position.x - 9;
            this.transform.position = vPosition;
        }
        if (!(tCharacter.position.x >= this.transform.position.x - 2))
        {
            pnlThugLife.active = true;
        }
    }
}
