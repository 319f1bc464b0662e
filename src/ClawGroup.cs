/*
 * Takes a claw from the pool, parents it under this object, initializes it with the hamster
 * transform, and returns it.
 */
using UnityEngine;

public class ClawGroup : MonoBehaviour
{
    public GameObject clawPrefab;

    public Claw Spawn(Transform hamster)
    {
        GameObject clawObject = Lean.Pool.LeanPool.Spawn(clawPrefab);
        clawObject.transform.SetParent(transform);
        Claw claw = clawObject.GetComponent<Claw>();
        claw.Initialize(hamster);

        return claw;
    }
}
