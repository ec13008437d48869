/*
 * At Start, lays out Iteration spike avatars in a row from Left_Point to Right_Point, all at
 * Right_Point's height, and draws the same points as gizmos. Each point picks a random avatar from
 * Avatars: an inactive one is moved into place and switched on, otherwise a random avatar is
 * cloned as a child.
 */
using UnityEngine;

public class Spike_Static_Des : MonoBehaviour {
    
    public GameObject[] Avatars;
    [Space]
    public Transform Right_Point;
    public Transform Left_Point;
    public int Iteration;
    private BoxCollider2D _box_Collider;

    // Use this for initialization
    void Start () {
        float distance = Right_Point.position.x - Left_Point.position.x;
        

        // Adjust position of children
        float spacing = distance / (Iteration - 1);

        for (int i = 0; i < Iteration; i++)
        {
            Vector2 point = Vector2.zero;
            if (i == Iteration - 1)
            { point = new Vector2(Right_Point.position.x, Right_Point.position.y); }
            else
            { point = new Vector2(Left_Point.position.x + (spacing * i), Right_Point.position.y); }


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
            if (i == Iteration - 1) { point = new Vector2(Right_Point.position.x, Right_Point.position.y); }
            else { point = new Vector2(Left_Point.position.x + (spacing * i), Right_Point.position.y); }

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(point, 0.1f);
        }
    }

}
