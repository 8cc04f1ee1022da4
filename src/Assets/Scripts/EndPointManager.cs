using UnityEngine;
using UnityEngine.SceneManagement;

public class EndPointManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other){
        if (other.CompareTag("Player"))
        {
            // Needs an object tagged LevelLoader in the scene, which loads the next scene in build
            // order.
            GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoader>().LoadNextLevel();
        }
        
    }

}
