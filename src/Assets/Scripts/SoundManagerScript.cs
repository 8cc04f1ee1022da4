/*
 * Gives any script a static PlaySound call backed by one shared AudioSource. Start loads six clips
 * from Resources into static fields and takes the AudioSource on its own object. PlaySound
 * therefore works only after that Start has run, and a later instance's Start would overwrite
 * both.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    //setup audio clip
    public static AudioClip redLight;
    public static AudioClip guardShoot;
    public static AudioClip enemyHit;
    public static AudioClip playerHit;
    public static AudioClip winSound;
    public static AudioClip looseSound;
    static AudioSource audioSource;
    
    // Start is called before the first frame update
    void Start()
    {
       redLight = Resources.Load<AudioClip>("RedLight");
       guardShoot = Resources.Load<AudioClip>("guardShoot");
       enemyHit = Resources.Load<AudioClip>("enemyHit");
       playerHit = Resources.Load<AudioClip>("playerHit");
       winSound = Resources.Load<AudioClip>("winSound");
       looseSound = Resources.Load<AudioClip>("looseSound");

       audioSource = GetComponent<AudioSource>();
    }

    // Play the named sound clip
    public static void PlaySound(string clip){
        // Maps each name to its clip, and an unknown name plays nothing. PlayOneShot layers clips,
        // so rapid calls overlap instead of cutting each other off.
        switch (clip){
            case "redLight":
                audioSource.PlayOneShot(redLight);
                break;
            case "guardShoot":
                audioSource.PlayOneShot(guardShoot);
                break;
            case "enemyHit":
                audioSource.PlayOneShot(enemyHit);
                break;
            case "playerHit":
                audioSource.PlayOneShot(playerHit);
                break;
            case "winSound":
                audioSource.PlayOneShot(winSound);
                break;
            case "looseSound":
                audioSource.PlayOneShot(looseSound);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
