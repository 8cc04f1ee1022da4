/*
 * Flies a projectile in a straight line to where the player stood when it spawned, and destroys it
 * on arrival. If the projectile hits the player first, the player goes back to StartPoint at their
 * current height. Their lamp bar refills to 100, and their sound plays unless it is already
 * playing.
 */
using UnityEngine;

public class ProjectileManager : MonoBehaviour
{
    public float speed;

    private Transform player;
    private Vector3 target;

    // Start is called before the first frame update
    void Start()
    {

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        // Captured once, so the shot does not follow the player afterwards.
        target = player.position;
    }

    // Update is called once per frame
    void Update()
    {

        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        if (transform.position == target) {

            DestroyProjectile();

        }

    }

    //Nell'eventualità di una collisione si distrugge

    void OnTriggerEnter(Collider other){
        

        if(other.CompareTag("Player")){

            //Se lo trova riportalo
            DestroyProjectile();
            // Destroy takes effect at the end of the frame, so this reset still runs after
            // DestroyProjectile.
            Transform startpos = GameObject.FindGameObjectWithTag("StartPoint").GetComponent<Transform>();
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            if(!playerObject.GetComponent<PlayerCombat>()._audioSource.isPlaying){
                playerObject.GetComponent<PlayerCombat>()._audioSource.Play();
            }
            playerObject.GetComponent<PlayerCombat>().healthBar.SetMaxLamp(100);
            Transform playerTransform = playerObject.GetComponent<Transform>();
            playerTransform.position = new Vector3(startpos.position.x, playerTransform.position.y, startpos.position.z);
            
        }

    }

    private void DestroyProjectile(){
        Destroy(gameObject);
    }

}
