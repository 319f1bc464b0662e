using Lean.Pool;
using UnityEngine;

/// <summary>
/// Pooled claw that carries a hamster: it follows the hamster until it is released.
/// </summary>
public class Claw : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 60, 0);
    private Transform hamster;

    public void Initialize(Transform _hamster)
    {
        hamster = _hamster;
        Follow();
    }

    void Update()
    {
        Follow();
    }

    private void Follow()
    {
        if (hamster)
        {
            transform.position = hamster.position + offset;
        }
    }

    public void IDontNeedYouAnymore()
    {
        hamster = null;
        LeanPool.Despawn(gameObject);
    }
}
