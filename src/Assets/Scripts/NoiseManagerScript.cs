/*
 * Turns a noise request into guard detours. getPlayerNoise only raises a flag. The next Update
 * gives each listed guard within detectionRange of the player a waypoint at the player's position,
 * then clears the flag, so several requests in one frame count once.
 */
using UnityEngine;

public class NoiseManagerScript : MonoBehaviour
{
    public GameObject Player;
    public GameObject[] Guards;
    private bool noise;
    public float detectionRange;

    // Start is called before the first frame update
    void Start()
    {
        noise = false;
    }

    private void Update() {

        if(noise){

            Vector3 PlayerPosition = Player.transform.position;

            foreach (GameObject guard in Guards)
            {

                if(Vector3.Distance(PlayerPosition, guard.transform.position) < detectionRange){

                    guard.GetComponent<Guard>().AddWaypoint(PlayerPosition);

                }

            }


            noise = false;
        }
    }

    public void getPlayerNoise(){

        noise = true;

    }

    void OnDrawGizmos()
    {
    }

}
