/*
 * Destroys its own GameObject LifeSpan seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float LifeSpan = 3f;

    void Start()
    {
        GameObject.Destroy(gameObject, LifeSpan);
    }
}
