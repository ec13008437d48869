/*
 * A trigger hazard made of a row of spike avatars. Start runs the base hazard setup and stretches
 * this object's BoxCollider2D between Left_Point and Right_Point. It then lays out Iteration
 * randomly chosen avatars evenly along the row at Right_Point's height. Gizmos show the same
 * points in the editor.
 */
using UnityEngine;

public class spike_static : Hazard {

    public GameObject[] Avatars;
    [Space]
    public Transform Right_Point;
    public Transform Left_Point;
    public int Iteration ;
    private BoxCollider2D _box_Collider;

	protected override void Start () {
        base.Start();
        // Collider sizing uses local positions; spikes step along the points' world x.
        float distance = Vector2.Distance(Right_Point.localPosition, Left_Point.localPosition);

        // Adjust Collider
        Vector3 centerPoint = (Right_Point.localPosition + Left_Point.localPosition) / 2;
        _box_Collider = GetComponent<BoxCollider2D>();
        _box_Collider.isTrigger = true;
        // The width is the local distance between the points and the offset centres the box at
        // their midpoint x; the collider's height and y offset are kept.
        _box_Collider.size = new Vector2(distance, _box_Collider.size.y);
        _box_Collider.offset = new Vector2(centerPoint.x, _box_Collider.offset.y);

        // Adjust position of children
        float spacing = (Right_Point.position.x - Left_Point.position.x) / (Iteration - 1);

        // The points include both ends, so spacing is the span over Iteration - 1: a span of 6
        // with Iteration 4 gives points at 0, 2, 4 and 6 from Left_Point.
        for (int i = 0; i < Iteration; i++)
        {
            Vector2 point = Vector2.zero;
            if(i == Iteration -1)
            { point = new Vector2(Right_Point.position.x, Right_Point.position.y); }
            else
            { point = new Vector2(Left_Point.position.x + (spacing * i), Right_Point.position.y); }

            
            // An avatar that is still inactive is moved into place. Once the chosen one is already
            // active, a fresh random avatar is cloned as a child instead.
            var avatarChoice = Avatars[Random.Range(0, Avatars.Length)];
            if (avatarChoice.activeInHierarchy == false)
            {
                avatarChoice.transform.position = point;
                avatarChoice.SetActive(true);
            }
            else
            {
                var newGameObject = Instantiate(Avatars[Random.Range(0, Avatars.Length)], this.transform.position, Quaternion.identity);
                newGameObject.transform.parent = transform;
                newGameObject.transform.position = point;
                newGameObject.SetActive(true);
            }
        }
    }

	private void OnDrawGizmos()
	{
        float distance = Right_Point.position.x - Left_Point.position.x;
        float spacing = distance / (Iteration - 1);
        
        for (int i = 0; i < Iteration; i++)
        {
            Vector2 point = Vector2.zero;
            if (i == Iteration-1) { point = new Vector2(Right_Point.position.x, Right_Point.position.y); }
            else  { point = new Vector2(Left_Point.position.x + (spacing * i), Right_Point.position.y); }

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(point, 0.1f);
        }
    }
}
