/*
 * Drives a guard's two attacks each frame: a timed projectile while the player is within
 * detectionRangeProjectile, and a three-stage area blast while the player is within
 * detectionRangeArea. Both slow the guard by writing Guard.speed. PlayerCombat's lamp can override
 * them through the public flags and a speed of 0. The area attack turns projectiles off while the
 * player stays in area range, and canAttack keeps a new area sequence from starting until the last
 * one ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardAttack : MonoBehaviour
{
    private float timeBetweenShots;
    private float startSpeed;
    public Transform playerPosition;

    //Variables Projectile
    public float startTimeBetweenShots;

    //Activation Zones
    public float detectionRangeProjectile;
    public float detectionRangeArea;

    //Areas
    public GameObject projectile;
    public GameObject firstArea;
    public GameObject secondArea;
    public GameObject finalArea;

    //Flags
    public bool canProjectileLaunch = false;
    public bool canAreaLaunch = false;
    private bool canAttack = false;

    // Start is called before the first frame update
    void Start()
    {
        
        canAreaLaunch = true;
        canProjectileLaunch = true;
        canAttack = true;

        timeBetweenShots = startTimeBetweenShots;
        startSpeed = GetComponent<Guard>().speed;
    }

    //Metodi Utility

    private bool isPlayerInRange(float range){

        if(Vector3.Distance(playerPosition.position, transform.position) < range){

            return true;

        }else{

            return false;

        }

    }



    //Metodi Proietti

    private void projectileHandling(){

        // Slows the guard while firing. Once the player is out of range or firing is blocked, any
        // speed in (0, 0.5] goes back to startSpeed, while 0, the lamp's freeze, is left alone.
        if (isPlayerInRange(detectionRangeProjectile) && this.canProjectileLaunch == true){
            this.GetComponent<Guard>().speed = 0.5f;

            // The countdown runs only while the player is in range, so the first shot leaves
            // startTimeBetweenShots after the player enters range.
            if (timeBetweenShots <= 0){

                Instantiate(projectile, transform.position, Quaternion.identity);

                timeBetweenShots = startTimeBetweenShots;

            }else{

                timeBetweenShots -= Time.deltaTime;

            }
        }else if (GetComponent<Guard>().speed is > 0 and <= 0.5f){
            GetComponent<Guard>().speed = startSpeed;
        }
    }

    //Metodi Area

    IEnumerator launchFirstArea(){

        GameObject areaEx = Instantiate(firstArea, new Vector3(transform.position.x, -15.77f, transform.position.z), Quaternion.identity);
        yield return new WaitForSeconds(.5f);
        Destroy(areaEx);
        

    }

    IEnumerator launchSecondArea(){

        yield return new WaitForSeconds(.5f);
        GameObject areaEx = Instantiate(secondArea, new Vector3(transform.position.x, -15.77f, transform.position.z), Quaternion.identity);
        yield return new WaitForSeconds(.3f);
        Destroy(areaEx);

    }

    /// <summary>
    /// The three stages run as parallel coroutines started in the same frame: the first area shows
    /// from 0 to 0.5 s, the second from 0.5 to 0.8 s and the final one from 1.3 to 1.6 s. Only the
    /// final stage checks the player and sends them back to StartPoint, keeping their height.
    /// </summary>
    IEnumerator launchAreaAttack() {

        yield return new WaitForSeconds(1.3f);
        GameObject areaEx = Instantiate(finalArea, new Vector3(transform.position.x, -15.77f, transform.position.z), Quaternion.identity);
        yield return new WaitForSeconds(.3f);
        Destroy(areaEx);

        //Se sei nel reale raggio di azione riporta allo Spawnpoint
        if(isPlayerInRange(detectionRangeArea)){

            Transform startpos = GameObject.FindGameObjectWithTag("StartPoint").GetComponent<Transform>();
            Transform playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
            playerTransform.position = new Vector3(startpos.position.x, playerTransform.position.y, startpos.position.z);
        }

        // Re-arms the sequence 1.6 s after it started.
        canAttack = true;
        
    }

    private void areaAttackHandling(){

        
        if(isPlayerInRange(detectionRangeArea) && this.canAreaLaunch == true){
            this.canProjectileLaunch = false; // Il nemico che lancia attacchi area non lancia proiettili
            // A tiny positive speed keeps the guard almost still but inside projectileHandling's
            // restore range, so the guard returns to startSpeed once this branch stops setting it.
            GetComponent<Guard>().speed = 0.0000001f;
            //Eseguire l'attacco

            if(canAttack){
                this.canAttack = false;
                StartCoroutine(launchFirstArea());
                StartCoroutine(launchSecondArea());
                StartCoroutine(launchAreaAttack());
            }

        }else{

            // il nemico exit da range di area attack e quindi può sparare di nuovo
            this.canProjectileLaunch = true;

        }

    }

    // Update is called once per frame
    void Update()
    {
        //Handle AttaccoProiettili
        projectileHandling();

        //Handle AttaccoArea
        areaAttackHandling();

    }
}
