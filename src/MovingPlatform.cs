/*
 * Extends the node path mover with an optional line drawn along the path and with editor boxes
 * marking the platform's end positions. When Line_Render is set, Start adds a LineRenderer with
 * one point per node, taken from the world positions that the base Start stores. In horizontal
 * mode the first and last points are pushed outward by half the BoxCollider2D width, so the line
 * reaches the platform's outer edges. OnDrawGizmos draws wire boxes the size of the collider at
 * the first and last nodes, on top of the base path gizmos.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MovingPlatform : PathMove
{
    public Material LineMat;
    public bool Line_Render = false;
	
    private LineRenderer _line; 
    public bool Vert_Line =false;
    
    protected override void Start ()
	{
        // base.Start must run first, because it fills _savedNodes with the world positions that
        // the line points below read.
        base.Start();
        if (Line_Render)
        {
            _line = gameObject.AddComponent<LineRenderer>();
            _line.widthMultiplier = 0.1f;
            _line.receiveShadows = false;
            _line.shadowCastingMode = ShadowCastingMode.Off;
            if (this.LineMat != null)
                _line.material = this.LineMat;
            _line.positionCount = Nodes.Count;
            float halfWidth = 0f;
            var edgeOffset = Vector3.zero;

            if (!Vert_Line)
            {
                // Without a BoxCollider2D the offset stays zero, and the line ends exactly on the
                // end nodes.
                if (transform.GetComponent<BoxCollider2D>() != null)
                {
                    halfWidth = transform.GetComponent<BoxCollider2D>().size.x * 0.5f;
                    edgeOffset += new Vector3(halfWidth, 0f, 0f);
                }

                for (int i = 0; i < Nodes.Count; i++)
                {
                    var _pos = _savedNodes[i];
                    // Example: end nodes at x=0 and x=4 with a collider width of 2 give line ends
                    // at x=-1 and x=5; the offset is applied along x only.
                    if (i == 0)
                        _line.SetPosition(i, (_pos - edgeOffset));
                    else if (i == Nodes.Count - 1)
                        _line.SetPosition(i, (_pos + edgeOffset));
                    else
                        _line.SetPosition(i, _pos);
                }
            }
            else
            {

                // In vertical mode every point sits exactly on its node, with no edge offset.
                for (int a = 0; a < Nodes.Count; a++)
                {
                    var _vert = _savedNodes[a];

                    if (a == 0)
                        _line.SetPosition(a, _vert);
                    else if (a == Nodes.Count - 1)
                        _line.SetPosition(a, _vert);
                    else
                        _line.SetPosition(a, _vert);
                }
            }
        }
	}
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (this._debugGizmos)
        {
            BoxCollider2D boxCollider2D = this.GetComponent<BoxCollider2D>();
            Gizmos.color = Color.yellow;
            if (!Application.isPlaying)
            {
                if (Nodes.Count > 1)
                {
                    // Each box is centred on the node shifted by the collider's y offset; the
                    // collider's x offset is not added.
                    Vector2 _pos = new Vector2(transform.TransformPoint(this.Nodes[0]).x, transform.TransformPoint(this.Nodes[0]).y + boxCollider2D.offset.y);
                    Vector2 _end = new Vector2(transform.TransformPoint(this.Nodes[Nodes.Count - 1]).x, transform.TransformPoint(this.Nodes[Nodes.Count - 1]).y + boxCollider2D.offset.y);

                    Gizmos.DrawWireCube(_pos, boxCollider2D.size);
                    Gizmos.DrawWireCube(_end, boxCollider2D.size);
                }
            }
            else if (this.enabled && Nodes.Count > 1)
            {
                Vector2 _pos = new Vector2(transform.TransformPoint(Nodes[0]).x, transform.TransformPoint(Nodes[0]).y + boxCollider2D.offset.y);
                // The end box uses the world position stored at Start, so it stays put while the
                // platform moves.
                Vector2 _end_pos = new Vector2((_savedNodes[_savedNodes.Length - 1].x), (_savedNodes[_savedNodes.Length - 1].y + boxCollider2D.offset.y));

                Gizmos.DrawWireCube(_pos, boxCollider2D.size);
                Gizmos.DrawWireCube(_end_pos, boxCollider2D.size);
            }
        }
    }
}
