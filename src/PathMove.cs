/*
 * Moves an object through a list of nodes given relative to its own transform. Start converts the
 * nodes once into world positions in _savedNodes, which subclasses such as the moving platform
 * also read, and snaps the object to the chosen start node. Each Update moves toward the current
 * target at Speed, waits DelayOnNode on arrival, then picks the next node by MovementType: Loop
 * wraps around, Ping reverses at the ends, and Once disables the component at the last node.
 * OnDrawGizmos draws the path in the editor and, during play, the positions saved at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMove : MonoBehaviour
{
    public eMode MovementType;
    /// <summary>
    /// These are offsets from this transform that are converted to world space only once, so moving
    /// the object after Start does not move the path.
    /// </summary>
    public List<Vector3> Nodes = new List<Vector3>();

    public float Speed = 1f, DelayOnNode;
    protected float _extraSpeed = 1f;

    protected Vector3[] _savedNodes;

    [SerializeField] protected bool _debugGizmos;

    [Space]
    [SerializeField] private int _starterNode;

    /// <summary>
    /// This holds the wait left at the current node. It starts at DelayOnNode, so the object also
    /// waits at the start node.
    /// </summary>
    private float _timer;
    private bool _movementForward = true;
    /// <summary>
    /// This is compared with a squared distance, so arrival means within about 0.03 units.
    /// </summary>
    private float _minimumDis = 0.001f;

    protected Vector3[] _nodes_onGizmos;

    /// <summary>
    /// Reset runs when the component is added or reset in the editor, and it appends two default
    /// nodes so there is a second point to move to.
    /// </summary>
    private void Reset()
    {
        Nodes.Add(Vector3.zero);
        Nodes.Add(Vector3.one + Vector3.back);
    }

    protected virtual void Start () {

        this._savedNodes = new Vector3[Nodes.Count];
        this._nodes_onGizmos = new Vector3[Nodes.Count];

        if (Nodes.Count > 0)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                _savedNodes[i] = transform.TransformPoint(Nodes[i]);
                _nodes_onGizmos[i] = this._savedNodes[i];
            }

            // A start index past the end is clamped to the last node; with no nodes, nothing is
            // moved.
            if(_starterNode <= _savedNodes.Length - 1)
                transform.position = _savedNodes[_starterNode]; //empieza en el nodo que se escoga
            else
            {
                _starterNode = _savedNodes.Length - 1;
                transform.position = _savedNodes[_starterNode];
            }
        }

        _timer = DelayOnNode;
    }

    protected virtual void Update()
    {
        
        // The distance is measured before this frame's move, so arrival is detected on the frame
        // after the node is reached.
        float _moveSqrDistance = Vector3.SqrMagnitude(transform.position - _savedNodes[_starterNode]);

        transform.position = Vector3.MoveTowards(transform.position, _savedNodes[_starterNode], Time.deltaTime * this.Speed); 

        if (_moveSqrDistance < this._minimumDis)
        {
            // Example: with DelayOnNode 1 the object waits about one second, counting down by
            // frame time; a delay of 0.01 or less moves on at once. The timer is refilled before
            // the next node is chosen.
            if(_timer > 0.01f)
            {
                _timer -= Time.deltaTime;
                return;
            }
            else
                _timer = DelayOnNode; 

            switch (MovementType)
            {
                case eMode.Loop:
                    if (_starterNode < Nodes.Count - 1)
                    {
                        _starterNode++;
                    }
                    else
                    {
                        _starterNode = 0;
                    }
                    break;
                case eMode.Ping:
                    // Ping reverses at either end, so with nodes 0,1,2 the order is 0,1,2,1,0,1...
                    // A single node has no other end, and the object stays on it.
                    if (Nodes.Count < 2)
                        break;
                    if (_movementForward && _starterNode == Nodes.Count - 1)
                        _movementForward = false;
                    else if (!_movementForward && _starterNode == 0)
                        _movementForward = true;

                    if (_movementForward)
                        _starterNode++;
                    else
                        _starterNode--;
                    break;
                case eMode.Once:
                    if (_starterNode < Nodes.Count - 1)
                        _starterNode++;
                    else
                    {
                        // Disabling stops Update, so the object stays on the last node; in play
                        // mode the path gizmos stop being drawn as well.
                        this.enabled = false;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Both branches need at least two nodes and _debugGizmos. Edit mode reads the current
    /// transform; play mode reads _nodes_onGizmos, the world positions fixed at Start.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        if (Nodes.Count > 1 && _debugGizmos) {
            if (!Application.isPlaying)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    Vector3 _startNode = transform.TransformPoint(this.Nodes[i]);

                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireSphere(_startNode, 0.1f);

                    if (i < Nodes.Count - 1) { Gizmos.DrawLine(_startNode, this.Nodes[i + 1] + transform.position); } /// <-- +transform.position 
                }
                return;
            }

            if (this.enabled){

                for (int i = 0; i < Nodes.Count; i++)
                {
                    Vector3 _startNode = _nodes_onGizmos[i];

                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireSphere(_startNode, 0.1f);

                    if (i < Nodes.Count - 1) { Gizmos.DrawLine(_startNode, this._nodes_onGizmos[i + 1]); }
                }
                return;
            }
        }
    }
}
