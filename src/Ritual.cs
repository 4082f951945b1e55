/*
 * When spawned, copies which of the player's collected-item icons are active onto this ritual's
 * named chicken, bottle and popcorn pieces. It then clears the player's collection through
 * InitializeBonus, which must come after the copy or every piece would be hidden. The ritual
 * destroys itself once the player is more than 25 units ahead.
 */
using System;
using UnityEngine;
[Serializable]
public class Ritual : MonoBehaviour
{
    public GameObject tChar;
    public GameObject[] ArrayChickenLocal;
    public GameObject[] ArrayBottleLocal;
    public GameObject[] ArrayPopcornLocal;
    public virtual void Start()
    {
        tChar = GameObject.FindGameObjectWithTag("Player");
        ArrayChickenLocal = tChar.GetComponent<Char>().ArrayChicken;
        ArrayBottleLocal = tChar.GetComponent<Char>().ArrayBottle;
        ArrayPopcornLocal = tChar.GetComponent<Char>().ArrayPopcorn;
        // GameObject.Find returns only active objects, so these pieces must start active for each
        // lookup to succeed.
        GameObject.Find("chickenRight").active = ArrayChickenLocal[0].active;
        GameObject.Find("chickenLeft").active = ArrayChickenLocal[1].active;
        GameObject.Find("chickenMid").active = ArrayChickenLocal[2].active;
        GameObject.Find("15 bottleMid").active = ArrayBottleLocal[0].active;
        GameObject.Find("15 bottleLeft").active = ArrayBottleLocal[1].active;
        GameObject.Find("15 bottleRight").active = ArrayBottleLocal[2].active;
        GameObject.Find("PopcornRight").active = ArrayPopcornLocal[0].active;
        GameObject.Find("PopcornLeft").active = ArrayPopcornLocal[1].active;
        GameObject.Find("PopcornMid").active = ArrayPopcornLocal[2].active;
        tChar.GetComponent<Char>().InitializeBonus();
    }
    public virtual void Update()
    {
        if (tChar.transform.position.x - this.transform.position.x > 25)
        {
            Destroy(gameObject);
        }
    }
}
