using UnityEngine;

/// <summary>
/// A belt drawn with two line renderers between the covers, with rolling wheels and a texture
/// scroll.
/// </summary>
public class platform_conveyor : MonoBehaviour {

    public Transform Cover_Right, Cover_Left;
    public Transform Circle_R, Circle_L;
    [Space]
    public GameObject Line1;
    public GameObject Line2;
    [Space]
    public Material Line_Material; //mat. a usar
    public float Speed,Rot_speed; //velocidad del mat
    //caching
    private LineRenderer _l1, _l2;
    private Vector2 _l1_Right, _l1_Left;

    private Vector2 _l2_Right, _l2_Left;
    private BoxCollider2D _l1_BoxCollider;
    private float _distance;

    private void Start()
    {
        if(Line1 != null && Line2 != null) {
            Line1.AddComponent<LineRenderer>();
            _l1 = Line1.GetComponent<LineRenderer>();
            // The top line sits 0.85 above the cover pivots.
            _l1_Right = new Vector2(this.Cover_Right.position.x,this.Cover_Right.position.y + 0.85f);
            _l1_Left = new Vector2(this.Cover_Left.position.x, this.Cover_Left.position.y + 0.85f);
            _l1_BoxCollider = Line1.GetComponent<BoxCollider2D>();
            setUp(_l1);

            Line2.AddComponent<LineRenderer>();
            _l2 = Line2.GetComponent<LineRenderer>();
            _l2_Right = new Vector2(this.Cover_Right.position.x, this.Line2.transform.position.y);
            _l2_Left = new Vector2(this.Cover_Left.position.x, this.Line2.transform.position.y);
            setUp(_l2);
        }
        else
        {
            Debug.LogError("The Lines are Emepty !!!");
        }

        // The top line runs right to left and the bottom left to right so the tiled texture
        // scrolls in opposite directions, like a loop.
        setNodePosition(_l1, 0, _l1_Right); //el segundo es el id del Node los epsacios
        setNodePosition(_l1, 1, _l1_Left);
        setNodePosition(_l2, 0, _l2_Left);
        setNodePosition(_l2,1,_l2_Right);

        // The collider is the rounded belt length plus 2, so it overhangs by 1 on each side.
        this._distance = Mathf.Round(Vector2.Distance(_l1_Right, _l1_Left));
        this._l1_BoxCollider.size = new Vector2(this._distance + 2f, _l1_BoxCollider.size.y);
    }

    private void Update()
    { //a 1f de velocidad se siente mucho mas rapido tambien en lo visual 
        Vector3 _rot = Vector3.forward * Rot_speed * Time.deltaTime;
        Circle_R.Rotate(_rot);
        Circle_L.Rotate(_rot);

        // The offset is shared by every object using this material, not only this belt.
        float _offsetX = this.Line_Material.mainTextureOffset.x + (Speed * Time.deltaTime);
        Line_Material.mainTextureOffset = new Vector2(_offsetX, Line_Material.mainTextureOffset.y); //solo modifica la Offset.x

        // Children of Line1 are carried along at the belt speed in local x.
        if (Line1.transform.childCount > 0) //si es mayor que cero es decir que no esta vacio
        {
            if (Line1.transform.childCount == 1)
                Rolling(Line1.transform.GetChild(0),this.Speed);
            else if (Line1.transform.childCount > 1)
            {
                for (int i = 0; i < Line1.transform.childCount; i++)
                {
                    Rolling(Line1.transform.GetChild(i),this.Speed);
                }
            }
        }
    }

    private void setUp(LineRenderer l)
    {        //caching 
        l.receiveShadows = false; //y mandanos a atras con las sombras 
        l.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        l.allowOcclusionWhenDynamic = false;

        l.material = this.Line_Material; //le mandamos el material que vamos a usar
        l.positionCount = 2; //especificamos que en el array solo van a ser 2 nodes
        l.widthMultiplier = 0.3f; //grosor de la linea
        // Tile mode repeats the texture along the length instead of stretching it.
        l.textureMode = LineTextureMode.Tile; //para que la textura se adapte al ancho mientras hacemos el recorrido horizonal
    }

    private void setNodePosition(LineRenderer l, int id, Vector2 pos)
    {
        l.SetPosition(id, pos);//le pasamos los valors
    }

    private void Rolling(Transform obj, float s)
    {
        obj.localPosition = new Vector2(obj.localPosition.x + s * Time.deltaTime, obj.localPosition.y);
    }
}
