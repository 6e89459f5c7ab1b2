/*
 * A pickup that moves to the player's depth on start. When the player touches it, it spawns a
 * particle burst, reports one coin to the level manager and removes itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField] private ParticleSystem coinParticle;
    [SerializeField] private LevelManager levelManager;
    
    
    void Start()
    {
        var position = transform.position;
        position.z = GameObject.FindGameObjectWithTag("Player").transform.position.z;
        transform.position = position;
    }
    

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Instantiate(coinParticle, transform.position, Quaternion.identity);
            
            levelManager.OnCoinCollected?.Invoke(1);
            Destroy(gameObject);
        }
    }
}
