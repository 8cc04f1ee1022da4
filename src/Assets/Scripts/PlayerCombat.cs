/*
 * Runs the player's lamp, which is both light source and weapon. Each frame, Update aims the lamp
 * at the mouse's hit point on the Mask layers. manageLamp then turns Fire1 and Fire2 into one of
 * three modes through setLampStatus, and manageAttack uses the mode to freeze or free the nearest
 * guard. Search mode drains the bar over time. Attack mode stops the drain, alerts nearby guards
 * through the NoiseManager and turns the light red, and manageAttack checks for that red colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCombat : MonoBehaviour
{
    public LayerMask Mask;
    public Camera GameCamera;
    public GameObject[] Guards;
    public GameObject lamp;

    public float viewDistanceWhite;
    public float viewDistanceRed;
    public LayerMask viewMask;

    private float timeLampTick;
    public float startTimeLampTick;

    /// <summary>
    /// True only in Search mode; gates the bar drain in ManageLampBar.
    /// </summary>
    private bool isLampEnable;
    private float viewAngle;  

    /// <summary>
    /// False while a PlaySoundRedLightCoroutine is waiting, so manageLamp runs at most one at a
    /// time.
    /// </summary>
    private bool clock = true;
    /// <summary>
    /// The player's on/off toggle from Fire2; Fire1 switches modes only while this is true.
    /// </summary>
    private bool enableLamp = false;
    private bool isAttackEnabled = false;

    private bool lampAlreadyEnabled = false;

    private Vector3 lookingPoint;



    //UI
    public HealthBarScript healthBar;
    public AudioSource _audioSource;
    void Start(){

        healthBar.SetMaxLamp(100);
        timeLampTick = startTimeLampTick;
        enableLamp = false;
        setLampStatus("Disabled", this.lamp);
        lampAlreadyEnabled = false;
        clock = true;
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hitInfoMouse;
        Physics.Raycast(GameCamera.ScreenPointToRay(Input.mousePosition), out hitInfoMouse, 100, Mask);
        

        // Taken before lookingPoint is replaced, so it points at last frame's target; only the
        // debug line uses it.
        Vector3 prevPlayerDir = lookingPoint - transform.position;

        lookingPoint = computeLookingPoint(hitInfoMouse);

        manageLamp(lamp);

        manageAttack(lamp);

        Debug.DrawLine(transform.position, (lookingPoint + prevPlayerDir * 100), Color.green);

    }

    private void manageAttack(GameObject lamp){

        GameObject enemy = findNearestEnemy();

        // Red is set only by Attack mode, so red here means attacking; the spot angle is copied so
        // the cone test matches the visible light.
        if(lamp.GetComponent<Light>().color == Color.red){

            viewAngle = lamp.GetComponent<Light>().spotAngle;

            if(isEnemyInRange(enemy.transform)){


                enemy.GetComponent<Guard>().speed = 0;
                enemy.GetComponent<GuardAttack>().canProjectileLaunch = false;
                enemy.GetComponent<GuardAttack>().canAreaLaunch = false;

            }else{

                // Speed 0 marks a guard frozen by the lamp; it is released at a fixed 3.1 rather
                // than the guard's own starting speed.
                if(enemy.GetComponent<Guard>().speed == 0){

                    enemy.GetComponent<Guard>().speed = 3.1f;
                    enemy.GetComponent<GuardAttack>().canProjectileLaunch = true;
                    enemy.GetComponent<GuardAttack>().canAreaLaunch = true;


                }

            }

        }else{

             if(enemy.GetComponent<Guard>().speed == 0){

                    
                    enemy.GetComponent<Guard>().speed = 3.1f;
                    enemy.GetComponent<GuardAttack>().canProjectileLaunch = true;
                    enemy.GetComponent<GuardAttack>().canAreaLaunch = true;
                    

            }else{

                enemy.GetComponent<GuardAttack>().canAreaLaunch = true;

            }

        }
    }

    private bool isEnemyInRange(Transform enemy){
        

        // Three tests in turn: closer than viewDistanceRed, within half the spot angle of the
        // lamp's forward (a 35° spot gives 17.5° either side), and no viewMask collider on the
        // line between.
        if(Vector3.Distance(transform.position, enemy.position) < viewDistanceRed){
            Vector3 dirToEnemy = (enemy.position - transform.position).normalized;
            if (Vector3.Angle(lamp.transform.forward, dirToEnemy) < viewAngle / 2){
                if (!Physics.Linecast(transform.position, enemy.position, viewMask)){
                    return true;
                }
            }
        }

        return false;


    }



    private GameObject findNearestEnemy(){

        GameObject nearestEnemy = null;

        float minDist = float.MaxValue;
        float currentDist;

        foreach(GameObject enemy in Guards){

            currentDist = Vector3.Distance(transform.position, enemy.transform.position);

            // Strict less-than keeps the first of equally distant guards.
            if(currentDist < minDist){

                Debug.Log(enemy);

                minDist = currentDist;
                nearestEnemy = enemy;

            }


        }

        
        return nearestEnemy;
    }

    private void ManageLampBar(){

        

        if(isLampEnable){

            // Every startTimeLampTick seconds of Search the bar loses 0.3; from 100 that takes
            // about 334 ticks, so with a 0.1 s tick roughly 33 seconds.
            if(timeLampTick <= 0){
                healthBar.SetSlider(-0.3f);
                timeLampTick = startTimeLampTick;
            }else{
                timeLampTick -= Time.deltaTime;
            }
        }

        // An empty bar turns the lamp off unless it is in Attack mode, which the bar does not
        // limit.
        if(healthBar.slider.value <= 0 && !isAttackEnabled){

            setLampStatus("Disabled", this.lamp);

        }
    }




    private void setLampStatus(string status, GameObject lamp){

        if(status == "Attack"){

            GameObject.FindGameObjectWithTag("NoiseManager").GetComponent<NoiseManagerScript>().getPlayerNoise();

            lamp.GetComponent<Light>().color = Color.red;
            lamp.GetComponent<Light>().spotAngle = 35;
            lamp.GetComponent<Light>().range = viewDistanceRed;

            this.isAttackEnabled = true;
            this.isLampEnable = false;


        }else if(status == "Search"){

            lamp.GetComponent<Light>().color = Color.white;
            lamp.GetComponent<Light>().spotAngle = 65;
            lamp.GetComponent<Light>().range = this.viewDistanceWhite;

            this.isAttackEnabled = false;
            this.isLampEnable = true; 

        }else if(status == "Disabled"){

            // Only the range is cleared, so the light keeps its last colour and angle.
            lamp.GetComponent<Light>().range = 0;
            
            this.isAttackEnabled = false;
            this.isLampEnable = false;

        }else{
            // Any other string only clears the attack flag.
            isAttackEnabled = false;
        }


    }
    IEnumerator PlaySoundRedLightCoroutine(){
        clock = false;
        // While Attack holds, this replays redLight about every 0.7 s; otherwise it ends at once
        // and clock is true again in the same frame.
        if(isAttackEnabled){
            yield return new WaitForSeconds(0.7f);
            if(isAttackEnabled){
                SoundManagerScript.PlaySound("redLight");
            }
        }
        clock = true;
    }
    private void manageLamp(GameObject lamp){

        lamp.transform.LookAt(lookingPoint);
        

        if (Input.GetButtonDown("Fire1")){

            // If lamp is enabled, change to red
            if (enableLamp){

                setLampStatus("Attack", lamp);

            }
            // Plays on every Fire1 press, even with the lamp switched off.
            SoundManagerScript.PlaySound("redLight");

        }

        if(clock){
            StartCoroutine(PlaySoundRedLightCoroutine());
        }
        

        if (Input.GetButtonUp("Fire1")){
            // If lamp is enabled, change to white

            if (enableLamp){

                setLampStatus("Search", lamp);

            }
            
        }

        if(Input.GetButtonDown("Fire2") && !lampAlreadyEnabled){

            
            if(enableLamp){
                
                setLampStatus("Disabled", lamp);
                this.enableLamp = false;
                

            }else{

                setLampStatus("Search", lamp);
                this.enableLamp = true;

            }

            lampAlreadyEnabled = true;

        }

        if(Input.GetButtonUp("Fire2")) lampAlreadyEnabled = false; // Per gestire il rilascio dopo un input



        ManageLampBar();

    }

    /// <summary>
    /// Keeps the player's own height so LookAt turns the lamp only around the vertical: a hit at
    /// (4, 0, 7) with the player at y = 1 gives (4, 1, 7).
    /// </summary>
    private Vector3 computeLookingPoint(RaycastHit hitInfo){

        Vector3 lookPoint;


        lookPoint.x = hitInfo.point.x;
        lookPoint.y = transform.position.y;
        lookPoint.z = hitInfo.point.z;

        return lookPoint;
    }

}
