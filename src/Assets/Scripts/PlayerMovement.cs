using UnityEngine;

// Here we are handling the movement of the character
public class PlayerMovement : MonoBehaviour
{
    public float speed = 10;
    public float smoothMoveTime = .1f;
    public float turnSpeed = 4;
    public float startWalkFX = .5f; // Time set for walk FX
    public Rigidbody rigidBody;
    private float secondsBetweenWalkFX; // Time set for walk FX
    public AudioSource _audioSource;

    float angle;
    float smoothInputMagnitude;
    float smoothMoveVelocity;
    Vector3 velocity;

    void Start(){

        this.secondsBetweenWalkFX = this.startWalkFX;
    }

    void Update()
    {
        // Normalised so diagonal moves are not faster. The magnitude is always 0 or 1.
        Vector3 input = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized;
        float inputMagnitude = input.magnitude;

        smoothInputMagnitude = Mathf.SmoothDamp(smoothInputMagnitude, inputMagnitude, ref smoothMoveVelocity, smoothMoveTime);

        // Calcoliamo il valore dell'angolo a cui stiamo puntando
        float targetAngle = Mathf.Atan2(input.x, input.z) * Mathf.Rad2Deg;

        // Turning scales with input magnitude, so with no input the angle holds instead of
        // snapping to Atan2(0,0) = 0.
        angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * turnSpeed * inputMagnitude);

        // Impostiamo il vettore dei movimenti
        velocity = transform.forward * speed * smoothInputMagnitude;

        //PLAY FX
        Debug.Log(inputMagnitude);

        if(inputMagnitude != 0){
            PlayWalkFX();
            }
        else{
            _audioSource.Stop();
        }

    }
    private void PlayWalkFX(){
        if(_audioSource.isPlaying) return;
        _audioSource.Play();
    }
    



    /// <summary>
    /// Applies the angle and velocity computed in Update. Inside FixedUpdate, Time.deltaTime gives
    /// the fixed step.
    /// </summary>
    void FixedUpdate(){// Gestiamo i movimenti del personaggio con la fisica dei rigidi
        rigidBody.MoveRotation(Quaternion.Euler(Vector3.up * angle)); // Giriamo il personaggio
        rigidBody.MovePosition(rigidBody.position + velocity * Time.deltaTime); // Spostiamo il personaggio
    }
    

    

}
