/*
 * Removes a single object caught in a rectangle between two marker transforms when X is pressed,
 * and records that in ParryDone.
 */
using UnityEngine;

public class ParryClass : MonoBehaviour {

    public bool ParryDone;

    [SerializeField] private Transform APoint;
    [SerializeField] private Transform BPoint;

    Collider2D [] _colliders = new Collider2D[100];

	void Start () {
        ParryDone = false;

        // The object moves itself onto the ParryWidow layer at start.
        var _parryWidow = LayerMask.NameToLayer("ParryWidow");
        if ( gameObject.layer != _parryWidow) {
            gameObject.layer = _parryWidow;
        }
	}
	
	void Update () {
        if ( Input.GetKeyDown(KeyCode.X)) {

            // Counts colliders overlapping the area with APoint and BPoint as corners, filling at
            // most the 100-slot buffer.
            int colliders = Physics2D.OverlapAreaNonAlloc(APoint.position, BPoint.position, _colliders);

            // Acts only when exactly one collider overlaps; zero or several leave everything
            // unchanged.
            if (colliders == 1) {
                Destroy(_colliders[0].gameObject);
                ParryDone = true;
            }
        } 
	}

    void OnDrawGizmos() {
        // While X is held, draws the area's two diagonals.
        if ( Input.GetKey(KeyCode.X)) {
            Vector3 pointA, pointB;
            Vector2 point1, point2;
            pointA = APoint.position;
            pointB = BPoint.position;
            point1 = new Vector2(pointA.x, pointB.y);
            point2 = new Vector2(pointB.x, pointA.y);

            Gizmos.color = Color.yellow;

            Gizmos.DrawLine(pointA, pointB);
            Gizmos.DrawLine(point1,point2);

        }
    }
}
