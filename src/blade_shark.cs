/*
 * Sets the object's z rotation at Start to a random angle between -Rot_Rnadom and Rot_Rnadom
 * degrees and caches its Rigidbody2D.
 */
using UnityEngine;

public class blade_shark : MonoBehaviour {
    public float Rot_Rnadom;
    private Rigidbody2D _rigid;

    void Start () {
        Quaternion roationAmount = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, Random.Range(-Rot_Rnadom, Rot_Rnadom)));
        transform.rotation = roationAmount;
        _rigid = GetComponent<Rigidbody2D>();
        
            }
	

}
