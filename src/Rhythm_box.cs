/*
 * Shows a group of objects only while something is inside this trigger. Start finds each collider
 * on the chosen layers inside the rectangle between the two handles, climbs from it to its root
 * object, and stores and hides that root. Entering the trigger shows the whole group, and leaving
 * hides it again only while the game is running; Activation must be set for either to happen. The
 * gizmos outline the handle rectangle in green and, when the object is selected in edit mode, the
 * box collider with a cross.
 */
using UnityEngine;

public class Rhythm_box : MonoBehaviour
{
    public Transform Handle1, Handle2;
    public GameObject[] GameObjects;
    public float Deadline;
    public LayerMask Layers;

    private BoxCollider2D _boxCollider;
    private float _timer;
    private bool _deadline_Starter;
    public bool Activation = true;

    void Start ()
    {
        this._boxCollider = GetComponent<BoxCollider2D>();
        _boxCollider.isTrigger = true;

        // The area is scanned once, so objects that move into it later are not included; several
        // colliders under one root put that root in the array more than once.
        Collider2D[] _obj = Physics2D.OverlapAreaAll(Handle1.position, Handle2.position, Layers);
        this.GameObjects = new GameObject[_obj.Length];

        for (int i = 0; i < _obj.Length; i++)
        {
            // Climbing to the topmost parent hides the whole hierarchy, not just the child that
            // owns the collider.
            GameObject _parent = _obj[i].gameObject;
            if(_parent.transform.parent != null)
            {
                while (_parent.transform.parent)
                    _parent = _parent.transform.parent.gameObject;
            }
            GameObjects[i] = _parent; //guardamos los gameobjectsN en el array 
            GameObjects[i].SetActive(false); //los desactivamos
        }
    }

    /// <summary>
    /// Any collider toggles the group, with no tag or layer check, and exits are not counted
    /// against other overlaps: if one of two colliders inside leaves, the group is hidden.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (this.Activation)
            for (int i = 0; i < GameObjects.Length; i++)
            {
                this.GameObjects[i].SetActive(true);
            }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // While the game is not running, leaving does not hide the group, so the objects stay
        // visible.
        if (this.Activation && GameManager.Instance.Running)
            for (int i = 0; i < GameObjects.Length; i++)
            {
                this.GameObjects[i].SetActive(false);
            }
    }

    private void OnDrawGizmos()
    {
        // The size comes from the handles' local positions and is not scaled by the transform; the
        // centre is their midpoint, converted to world space.
        float _width = (Handle1.localPosition.x - Handle2.localPosition.x);
        float _height = (Handle1.localPosition.y - Handle2.localPosition.y);

        Vector2 _sizeGizmos = new Vector2(_width, _height);
        Vector3 _handlePose = (this.Handle1.localPosition + this.Handle2.localPosition) / 2f;
        
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.TransformPoint(_handlePose), _sizeGizmos);

    }

    private void OnDrawGizmosSelected()
    {
        var _boxC = transform.GetComponent<BoxCollider2D>();

        if (!Application.isPlaying)
        {
            Gizmos.color = Color.red;
            // The collider is drawn at its offset through TransformPoint with its unscaled size,
            // and the two thin grey boxes form a cross through its centre.
            Vector2 _center = transform.TransformPoint(_boxC.offset);
            Gizmos.DrawWireCube(_center, _boxC.size);

            Gizmos.color = Color.grey;
            Vector2 _length = new Vector2(_boxC.size.x, 0.05f);
            Vector2 _height = new Vector2(0.05f, _boxC.size.y);

            Gizmos.DrawWireCube(_center, _length);

            Gizmos.DrawWireCube(_center, _height);
        }
    }
}
