/*
 * Tags a ragdoll part with its Limbs value and exposes its Rigidbody, which is fetched in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LimbController : MonoBehaviour
{
    public Limbs limb;
    public Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

   
}
