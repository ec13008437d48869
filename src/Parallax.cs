using System;
using UnityEngine;

/// <summary>
/// Moves each tagged background by the camera's movement since the last frame, scaled by its depth.
/// </summary>
public class Parallax : MonoBehaviour {

    public string NameOfTag;
    public Transform[] Backgrounds; //Array de todo el fondo a usar
    public float Speed;
    
    //caching
    private Vector3 _previousPos;
    private float[] _parallaxScales; //cuanto mas alto el numero con mas velocidad de movimientos tendra el fondo

    private void Start()
    {
        var _bg = GameObject.FindGameObjectsWithTag(this.NameOfTag);
        Backgrounds = new Transform[_bg.Length];
        _parallaxScales = new float[_bg.Length];

        for (int a = 0; a < _bg.Length; a++)
        {
            // Only single digits are read: the last digit in the name becomes the array slot, so
            // names must carry digits 0 to count-1 with no gaps.
            for (int b = 0; b < _bg[a].name.Length; b++)
            {
                char _each = _bg[a].name[b];
                if (Char.IsNumber(_each))
                {
                    string _n = _each.ToString();
                    int _index = 0;
                    int.TryParse(_n, out _index);

                    //guardamos hasta lo ordenamos acorde al name del objecto
                    Backgrounds[_index] = _bg[a].transform;
                    // The scale is the negated z, so a background at z -3 moves with scale 3 and
                    // one at z 0 stays still.
                    _parallaxScales[_index] = (Backgrounds[_index].position.z * -1f);
                }
            }
        }

        _previousPos = transform.position;
    }

    private void LateUpdate()
    {
        for (int a = 0; a < Backgrounds.Length; a++)
        {
            //posicion del parallax
            Vector3 _parallax = (_previousPos - transform.position) * (_parallaxScales[a] * this.Speed);

            //establecemos la nueva posicion
            Backgrounds[a].position = new Vector3(Backgrounds[a].position.x + _parallax.x, Backgrounds[a].position.y + _parallax.y, Backgrounds[a].position.z);
        }

        // Stored after the loop so the next frame measures only its own movement.
        _previousPos = transform.position;
    }
}
