/*
 * Spins the object about its local Z axis at RotationSpeed degrees per second, times a fixed
 * multiplier of 1.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    public float RotationSpeed;
    float _extraSpeed = 1;

    void Update()
    {
        rotateThis(_extraSpeed);
    }
    void rotateThis(float ex) {

        transform.Rotate(Vector3.forward * Time.deltaTime * RotationSpeed * ex);

    }
}
