/*
 * Each frame copies only the target's X rotation, with Y and Z set to zero.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public Transform target;    
    
    void Update()
    {
        if (!target) return;
        transform.rotation = Quaternion.Euler(target.rotation.eulerAngles.x, 0, 0);
    }
}
