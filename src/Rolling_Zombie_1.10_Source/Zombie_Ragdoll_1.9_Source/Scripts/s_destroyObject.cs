/*
 * Destroys its own GameObject time seconds after each enable, one second by default.
 */
using UnityEngine;

public class s_destroyObject : MonoBehaviour
{
    void OnEnable()
    {
        Invoke("DisableObject", time);
    }

    void DisableObject()
    {
        Destroy(this.gameObject);
    }

    public float time = 1f;
}
