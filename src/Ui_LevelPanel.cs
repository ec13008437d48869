/*
 * Shows each level slot as locked or unlocked from saved values, setting the slot sprite and
 * whether it takes clicks. Start collects the child Images and sets them once. PanelRefresher
 * reapplies the same rule later and depends on Start having filled Levels_Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ui_LevelPanel : MonoBehaviour
{

    public Sprite[] Coffin_Sprites;
    Image[] Levels_Image;
   
    /// <summary>
    /// Each child is a level slot in order; child index i is level i + 1 and reads the save key
    /// "lv_lock_" + (i + 1).
    /// </summary>
    void Start()
    {

        Levels_Image = new Image[gameObject.transform.childCount];
        for (int i = 0; i < Levels_Image.Length; i++) {

            Levels_Image[i] = gameObject.transform.GetChild(i).GetComponent<Image>();

            float _obtain = SaveLoad_Manager.GetFloat("lv_lock_" + (i + 1), 0);

            // Level 1 always shows the unlocked sprite whatever is saved; its raycastTarget is
            // left as set on the Image.
            if (i == 0) {
                Levels_Image[0].sprite = Coffin_Sprites[1];
            }else
            if (_obtain == 0) { 
                // Coffin_Sprites needs at least two entries: 0 for a locked slot, 1 for an
                // unlocked one. A missing key reads as the default 0 and locks; any non-zero value
                // unlocks.
                Levels_Image[i].sprite = Coffin_Sprites[0];
                Levels_Image[i].raycastTarget = false;
            }
            else {
                Levels_Image[i].sprite = Coffin_Sprites[1];
                Levels_Image[i].raycastTarget = true;
            }
            
        }

    }
   public void PanelRefresher() {
        for (int i = 0; i < Levels_Image.Length; i++)
        {

            float _obtain = SaveLoad_Manager.GetFloat("lv_lock_" + (i + 1), 0);

            if (i == 0)
            {
                Levels_Image[0].sprite = Coffin_Sprites[1];
            }
            else
            if (_obtain == 0)
            {
                Levels_Image[i].sprite = Coffin_Sprites[0];
                Levels_Image[i].raycastTarget = false;
            }
            else
            {
                Levels_Image[i].sprite = Coffin_Sprites[1];
                Levels_Image[i].raycastTarget = true;
            }

        }
    }



}
