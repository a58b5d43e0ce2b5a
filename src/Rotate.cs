/*
 * Spins the object every frame by RotateDir degrees per second around each axis, adding the
 * time-scaled step to its current Euler angles.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 RotateDir;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.eulerAngles = new Vector3(this.gameObject.transform.eulerAngles.x + RotateDir.x * Time.deltaTime, this.gameObject.transform.eulerAngles.y + RotateDir.y * Time.deltaTime, this.gameObject.transform.eulerAngles.z + RotateDir.z * Time.deltaTime);
    }
}
