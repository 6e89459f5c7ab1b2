/*
 * Replaces an intact box with its broken version when the ragdoll root hits it at more than one
 * unit per second. The pieces scatter with random impulses, and each is removed after a random
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestructableBox : MonoBehaviour
{
    [SerializeField] private GameObject boxPrefab;
    [SerializeField] private GameObject brokenBoxPrefab;
    [SerializeField] private AudioSource breakboxSound;

    private Rigidbody[] rbs;
    private Collider collider;

    private void Awake()
    {
        // Rigidbodies are gathered before the broken version is hidden, because
        // GetComponentsInChildren skips inactive objects by default.
        rbs = GetComponentsInChildren<Rigidbody>();
        brokenBoxPrefab.SetActive(false);

        collider = GetComponent<BoxCollider>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Root"))
        {
            if (other.attachedRigidbody.velocity.sqrMagnitude > 1.0f)
            {
                // Turning the collider off first means the box can break only once.
                collider.enabled = false;
                boxPrefab.SetActive(false);
                breakboxSound.Play();
                brokenBoxPrefab.SetActive(true);
                for (int i = 0; i < rbs.Length; i++)
                {
                    // Each piece gets the hitter's velocity times a random 0.5 to 2 as impulse,
                    // and times 1 to 2 as spin.
                    rbs[i].AddForce(other.attachedRigidbody.velocity * UnityEngine.Random.Range(0.5f, 2.0f), ForceMode.Impulse);
                    rbs[i].AddTorque(other.attachedRigidbody.velocity * UnityEngine.Random.Range(1.0f, 2.0f), ForceMode.Impulse);
                    
                    StartCoroutine(WaitAndDie(rbs[i].gameObject));
                }
            }
        }
    }
    
    private IEnumerator WaitAndDie(GameObject toDestroy)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
        Destroy(toDestroy);
    }
}
