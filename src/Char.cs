/*
 * Drives the player. Each frame while time runs, Update reads horizontal input to turn, animate
 * and move the body, handles jumping and rituals, spawns background segments ahead, drains life
 * and refreshes the HUD and combo badge. Collisions award points and items, turn cubes into
 * bonuses, launch bonuses resting on empty cubes, and can flip iInverse, which reverses the
 * controls, music and camera. The item counts iChicken, iBottle and iPopcorn feed CheckCombo for
 * both the HUD and CreateRitual, and InitializeBonus clears them. GameOver sets the time scale to
 * zero, which switches Update to waiting for a key to reload the level.
 */
using System;
using UnityEngine;
[Serializable]
public class Char : MonoBehaviour
{
    /// <summary>
    /// Direction multiplier: 1 for normal controls and -1 for reversed. Inverse flips its sign, and
    /// Update uses it to scale movement, choose the facing test and pick the camera.
    /// </summary>
    public int iInverse = 1;
    public bool bSmall;
    public GameObject goCubeEmpty;
    public GameObject goRitual;
    public GameObject goLastBG;
    /// <summary>
    /// Life runs from 0 to 100. It drains 5 per second, so a full bar lasts 20 seconds without
    /// pickups, and each valid bonus restores 80, capped at 100.
    /// </summary>
    public float fLife;
    public Transform tLife;
    /// <summary>
    /// Percent chance that a valid bonus reverses the controls. It starts at 10, rises by 5 per
    /// valid bonus and is capped at 80.
    /// </summary>
    public int iDificult = 10;
    public UnityEngine.UI.Text txtPoints;
    public UnityEngine.UI.Text txtGameOver;
    public int iScore;
    /// <summary>
    /// Best score read from PlayerPrefs at start. It is compared with iScore at game over and is
    /// not updated during play.
    /// </summary>
    public int iBest;
    public GameObject[] ArrayBonus;
    public GameObject[] ArrayBG;
    public AudioClip[] ArrayAudio;
    public GameObject[] ArrayCombo;
    /// <summary>
    /// True while the combo badge is growing and false while it is shrinking. It toggles at the
    /// scale bounds 1.5 and 1.
    /// </summary>
    public bool bComboExp;
    public Light tLight;
    /// <summary>
    /// Per-kind item count, kept between 0 and 3 by ValidateBonus. The matching icon arrays are
    /// indexed by count minus one, so each needs at least three entries.
    /// </summary>
    public int iChicken;
    public int iBottle;
    public int iPopcorn;
    public GameObject[] ArrayChicken;
    public GameObject[] ArrayBottle;
    public GameObject[] ArrayPopcorn;
    public virtual void Start()
    {
        fLife = 100;
        iBest = PlayerPrefs.GetInt("PlayerScore");
        // Time.timeScale persists across scene loads, and GameOver leaves it at 0, so a restarted
        // level must set it back to 1 here.
        Time.timeScale = 1;
        // The music starts with the first clip, 60 seconds in.
        InitializeBonus();
        (transform.GetComponent("AudioSource") as AudioSource).clip = ArrayAudio[0];
        (transform.GetComponent("AudioSource") as AudioSource).Play();
        (transform.GetComponent("AudioSource") as AudioSource).time = 60;
    }
    public virtual void Update()
    {
        // A time scale of zero means the game is over, so the else branch only waits for a key to
        // restart.
        if (Time.timeScale > 0)
        {
            // Falling below y = -2 ends the game, just as running out of life does.
            if (fLife <= 0 || transform.position.y < -2)
            {
                GameOver();
            }
            // Flips child 1 when the input points against its facing. The test is mirrored when
            // iInverse is -1, so the model turns toward the actual direction of travel. Example:
            // input +1 with scale.x -1 and iInverse 1 flips scale.x to +1, while input +1 with
            // scale.x +1 and iInverse -1 flips it to -1, matching the leftward velocity of -5.
            if ((Input.GetAxisRaw("Horizontal") > 0 && transform.GetChild(1).localScale.x < 0 && iInverse > 0) || (Input.GetAxisRaw("Horizontal") < 0 && transform.GetChild(1).localScale.x > 0 && iInverse > 0) || (Input.GetAxisRaw("Horizontal") > 0 && transform.GetChild(1).localScale.x > 0 && iInverse < 0) || (Input.GetAxisRaw("Horizontal") < 0 && transform.GetChild(1).localScale.x < 0 && iInverse < 0))
            {
                Vector3 vScale = transform.GetChild(1).localScale;
                vScale.x *= -1;
                transform.GetChild(1).localScale = vScale;
            }
            if (Input.GetAxisRaw("Horizontal") != 0)
            {
                (transform.GetChild(1).GetComponent("Animation") as Animation).CrossFade("walk", 0.2f);
            }
            else
            {
                (transform.GetChild(1).GetComponent("Animation") as Animation).CrossFade("idle", 0.2f);
            }
            Vector3 vVelocity = transform.GetComponent<Rigidbody>().velocity;
            // Only the x velocity is replaced, so gravity and jumps keep their y. Example: input
            // -1 with iInverse -1 gives +5.
            vVelocity.x = 5 * Input.GetAxisRaw("Horizontal") * iInverse;
            transform.GetComponent<Rigidbody>().velocity = vVelocity;
            // A jump is allowed only when a downward ray of length 1 hits something, which stands
            // in for being on the ground. The force is added only on the frame the key goes down.
            if (Input.GetKeyDown(KeyCode.Space) && Physics.Raycast(transform.position, -transform.up, 1))
            {
                GetComponent<Rigidbody>().AddForce(0, 350, 0);
            }
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                // A ritual needs at least one collected item. The spawned Ritual object then
                // clears the counts.
                if (iChicken > 0 || iBottle > 0 || iPopcorn > 0)
                {
                    CreateRitual();
                }
            }
            // Keeps the background ahead of the player. When the newest segment is less than 20
            // units ahead, a random segment is spawned 21 units after it; the very first one
            // spawns at the player's x. BG destroys segments once they are 25 units behind.
            if (goLastBG == null || goLastBG.transform.position.x - transform.position.x < 20)
            {
                goLastBG = (GameObject)Instantiate(ArrayBG[UnityEngine.Random.Range(0, ArrayBG.Length)], new Vector3(goLastBG == null ? transform.position.x : goLastBG.transform.position.x + 21, 0, 0), transform.rotation);
            }
            fLife -= 5 * Time.deltaTime;
            Vector3 vLifeScale = tLife.GetComponent<RectTransform>().localScale;
            // The life bar's x scale is the life fraction, and the light intensity copies it.
            // Example: fLife 60 gives a scale and intensity of 0.6.
            vLifeScale.x = fLife / 100;
            tLife.GetComponent<RectTransform>().localScale = vLifeScale;
            tLight.intensity = tLife.GetComponent<RectTransform>().localScale.x;
            // Both cameras are looked up by name every frame. Exactly one is enabled, matching
            // iInverse.
            if (iInverse == -1)
            {
                (GameObject.Find("CameraScary").GetComponent("Camera") as Camera).enabled = true;
                (GameObject.Find("CameraHappy").GetComponent("Camera") as Camera).enabled = false;
            }
            if (iInverse == 1)
            {
                (GameObject.Find("CameraHappy").GetComponent("Camera") as Camera).enabled = true;
                (GameObject.Find("CameraScary").GetComponent("Camera") as Camera).enabled = false;
            }
            // The % Change line shows iDificult, the reversal chance for the next valid bonus.
            txtPoints.text = "Points: " + iScore + " \n" + "Best: " + iBest + "\n" + "% Change: " + iDificult + "%\n" + "-\n" + "Chicken: " + iChicken + "/3\n" + "Bottle: " + iBottle + "/3\n" + "Popcorn: " + iPopcorn + "/3";
            int iCombo = CheckCombo();
            // At most one combo badge is active, matching the level from CheckCombo.
            ArrayCombo[0].active = iCombo == 1;
            ArrayCombo[1].active = iCombo == 2;
            ArrayCombo[2].active = iCombo == 3;
            // The shared badge parent pulses between x scale 1 and 1.5 at 0.8 per second. Its y is
            // then set equal to x so the badge scales evenly.
            if (iCombo > 0)
            {
                Vector3 vComboScale = ArrayCombo[0].transform.parent.localScale;
                if (bComboExp)
                {
                    vComboScale.x += 0.8f * Time.deltaTime;
                }
                else
                {
                    vComboScale.x -= 0.8f * Time.deltaTime;
                }
                ArrayCombo[0].transform.parent.localScale = vComboScale;
                if (bComboExp && ArrayCombo[0].transform.parent.localScale.x > 1.5f || !bComboExp && ArrayCombo[0].transform.parent.localScale.x < 1)
                {
                    bComboExp = !bComboExp;
                }
                vComboScale = ArrayCombo[0].transform.parent.localScale;
                vComboScale.y = vComboScale.x;
                ArrayCombo[0].transform.parent.localScale = vComboScale;
            }
        }
        else
        {
            if (Input.anyKeyDown)
            {
                // Reloads the current scene on any key. Start then resets life, time scale and
                // items.
                Application.LoadLevel(Application.loadedLevel);
            }
        }
    }
    public virtual void OnCollisionEnter(Collision collision)
    {
        // Each tag is checked independently; a Feather is simply removed on contact.
        if (collision.transform.tag == "Feather")
        {
            Destroy(collision.gameObject);
        }
        if (collision.transform.tag == "Bonus")
        {
            // Any bonus touch gives 5 points, even when that kind is already full. A valid one
            // adds 10 more, restores life, raises iDificult and may reverse the controls. Bonus
            // destroys itself on touching the Player.
            iScore += 5;
            if (ValidateBonus(collision.transform))
            {
                fLife = Mathf.Min(fLife + 80, 100);
                iScore += 10;
                iDificult = Mathf.Min(iDificult + 5, 80);
                // Random.value times 100 lies between 0 and 100, so the reversal chance equals
                // iDificult percent. Example: at 15, roughly one valid pickup in seven reverses.
                if (UnityEngine.Random.value * 100 <= iDificult)
                {
                    Inverse();
                }
            }
        }
        if (collision.transform.tag == "Cube")
        {
            // The integer Random.RandomRange(0, 3) picks one of ArrayBonus indices 0 to 2. The
            // bonus appears one unit above the cube, moving with the player's x velocity and 4
            // upward, and spins against the direction of travel.
            GameObject goLast = (GameObject)Instantiate(ArrayBonus[UnityEngine.Random.RandomRange(0, 3)], collision.transform.position + new Vector3(0, 1, 0), transform.rotation);
            goLast.GetComponent<Rigidbody>().velocity = new Vector3(transform.GetComponent<Rigidbody>().velocity.x, 4, 0);
            Vector3 vAngular = goLast.GetComponent<Rigidbody>().angularVelocity;
            vAngular.z = -transform.GetComponent<Rigidbody>().velocity.x;
            goLast.GetComponent<Rigidbody>().angularVelocity = vAngular;
            // The hit cube is replaced by an empty cube at the same position.
            Instantiate(goCubeEmpty, collision.transform.position, transform.rotation);
            Destroy(collision.gameObject);
        }
        if (collision.transform.tag == "CubeEmpty")
        {
            // For each bonus in the scene, this walks up the column of CubeEmpty objects above the
            // hit one. Any bonus within 2 units in x and up to 1.5 units above a cube is launched
            // like a fresh bonus. The hit cube itself is checked after the walk.
            GameObject[] objSetObjs = GameObject.FindGameObjectsWithTag("Bonus");
            for (int i = 0; i <= objSetObjs.Length - 1; i++)
            {
                Transform tLast = collision.transform;
                // Each step casts a 0.7-unit ray along the player's up direction from the current
                // cube. The walk stops at the first gap or at a hit that is not CubeEmpty, and it
                // repeats from the bottom for every bonus.
                while (Physics.Raycast(tLast.transform.position, this.transform.up, out RaycastHit hit, 0.7f) && hit.transform.tag == "CubeEmpty")
                {
                    tLast = hit.transform;
                    if (Mathf.Abs(objSetObjs[i].transform.position.x - tLast.transform.position.x) <= 2)
                    {
                        if (objSetObjs[i].transform.position.y > tLast.transform.position.y)
                        {
                            if (objSetObjs[i].transform.position.y <= tLast.transform.position.y + 1.5f)
                            {
                                objSetObjs[i].GetComponent<Rigidbody>().velocity = new Vector3(transform.GetComponent<Rigidbody>().velocity.x, 4, 0);
                                Vector3 vStackAngular = objSetObjs[i].GetComponent<Rigidbody>().angularVelocity;
                                vStackAngular.z = -transform.GetComponent<Rigidbody>().velocity.x;
                                objSetObjs[i].GetComponent<Rigidbody>().angularVelocity = vStackAngular;
                            }
                        }
                    }
                }
                if (Mathf.Abs(objSetObjs[i].transform.position.x - collision.transform.position.x) <= 2)
                {
                    if (objSetObjs[i].transform.position.y > collision.transform.position.y)
                    {
                        if (objSetObjs[i].transform.position.y <= collision.transform.position.y + 1.5f)
                        {
                            objSetObjs[i].GetComponent<Rigidbody>().velocity = new Vector3(transform.GetComponent<Rigidbody>().velocity.x, 4, 0);
                            Vector3 vHitAngular = objSetObjs[i].GetComponent<Rigidbody>().angularVelocity;
                            vHitAngular.z = -transform.GetComponent<Rigidbody>().velocity.x;
                            objSetObjs[i].GetComponent<Rigidbody>().angularVelocity = vHitAngular;
                        }
                    }
                }
            }
        }
        if (collision.transform.tag == "Death")
        {
            // A Death-tagged collider ends the game immediately.
            GameOver();
        }
    }
    /// <summary>
    /// Flips iInverse and plays clip 0 for normal controls or clip 1 for reversed. Integer
    /// Random.Range(30, 90) starts playback at a whole second from 30 to 89.
    /// </summary>
    public virtual void Inverse()
    {
        iInverse *= -1;
        if (iInverse == 1)
        {
            (transform.GetComponent("AudioSource") as AudioSource).clip = ArrayAudio[0];
            (transform.GetComponent("AudioSource") as AudioSource).Play();
        }
        else
        {
            (transform.GetComponent("AudioSource") as AudioSource).clip = ArrayAudio[1];
            (transform.GetComponent("AudioSource") as AudioSource).Play();
        }
        (transform.GetComponent("AudioSource") as AudioSource).time = UnityEngine.Random.Range(30, 90);
    }
    public virtual void GameOver()
    {
        // A zero time scale halts physics and scaled motion, and Update switches to its restart
        // branch.
        Time.timeScale = 0;
        // The score is saved only when it beats the best. iBest is deliberately left unchanged so
        // SetTextGameOver can still detect the new record.
        if (iScore > iBest)
        {
            PlayerPrefs.SetInt("PlayerScore", iScore);
        }
        SetTextGameOver();
        // Reveals the panel that holds the game-over text.
        txtGameOver.transform.parent.gameObject.active = true;
    }
    public virtual void SetTextGameOver()
    {
        txtGameOver.text = "Game Over\n\n" + "Your Score: " + iScore + " \n";
        if (iScore > iBest)
        {
            txtGameOver.text += "New Record \n\n";
        }
        else
        {
            txtGameOver.text += "Best Score: " + iBest + "\n\n";
        }
        txtGameOver.text += "Press any key to restart.";
    }
    /// <summary>
    /// Identifies the kind by a substring of the object name, with Drink counting as a bottle. It
    /// increments that count up to 3 and shows the icon at index count minus one. It returns false
    /// when the kind is full or the name is unrecognised, so no refill, bonus score or reversal
    /// roll happens.
    /// </summary>
    public virtual bool ValidateBonus(Transform tBonus)
    {
        if (tBonus.transform.name.Contains("Chicken"))
        {
            if (iChicken < 3)
            {
                iChicken++;
                ArrayChicken[iChicken - 1].active = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (tBonus.transform.name.Contains("Popcorn"))
        {
            if (iPopcorn < 3)
            {
                iPopcorn++;
                ArrayPopcorn[iPopcorn - 1].active = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (tBonus.transform.name.Contains("Drink"))
        {
            if (iBottle < 3)
            {
                iBottle++;
                ArrayBottle[iBottle - 1].active = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Scores 30, 90 or 200 for combo levels 1 to 3 and nothing for level 0. It then spawns the
    /// ritual at the player's x with y = -0.45. The counts are cleared by that Ritual's Start, not
    /// here.
    /// </summary>
    public virtual void CreateRitual()
    {
        int iCombo = CheckCombo();
        if (iCombo == 1)
        {
            iScore += 30;
        }
        if (iCombo == 2)
        {
            iScore += 90;
        }
        if (iCombo == 3)
        {
            iScore += 200;
        }
        Instantiate(goRitual, new Vector3(this.transform.position.x, -0.45f, 0), transform.rotation);
    }
    /// <summary>
    /// Level 3 needs all nine items. Level 2 needs six items, either as two full kinds (one kind at
    /// zero) or as two of each. Level 1 needs three items, either one full kind or one of each.
    /// Example: 3,3,0 gives 2, while 3,2,1 totals 6 but fits neither pattern and gives 0.
    /// </summary>
    public virtual int CheckCombo()
    {
        int iTot = iChicken + iBottle + iPopcorn;
        if (iTot == 9)
        {
            return 3;
        }
        else if (iTot == 6 && (iChicken == 0 || iBottle == 0 || iPopcorn == 0))
        {
            return 2;
        }
        else if (iTot == 6 && iChicken == 2 && iBottle == 2 && iPopcorn == 2)
        {
            return 2;
        }
        else if (iTot == 3 && (iChicken == 3 || iBottle == 3 || iPopcorn == 3))
        {
            return 1;
        }
        else if (iTot == 3 && iChicken == 1 && iBottle == 1 && iPopcorn == 1)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Zeroes all three counts and hides every icon. Start calls it, and so does Ritual after
    /// copying the icon states.
    /// </summary>
    public virtual void InitializeBonus()
    {
        iChicken = 0;
        iPopcorn = 0;
        iBottle = 0;
        foreach (var goChicken in ArrayChicken)
        {
            goChicken.active = false;
        }
        foreach (var goPopcorn in ArrayPopcorn)
        {
            goPopcorn.active = false;
        }
        foreach (var goBottle in ArrayBottle)
        {
            goBottle.active = false;
        }
    }
}
