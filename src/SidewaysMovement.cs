/*
 * Keeps this object at a fixed offset from Car, measured once in Start and reapplied every frame.
 */
using UnityEngine;

public class SidewaysMovement : MonoBehaviour
{
    public GameObject Car;
    public Vector3 offset;
    
    void Start()
    {
        offset = Car.transform.position - transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Car.transform.position - offset;
    }
}
