using System.Collections;
using UnityEngine;

/// <summary>
/// The level's end: the player entering it is sent to the exit door and the level finishes.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class EndingTrigger : MonoBehaviour
{
    public static EndingTrigger Instance;

    public OpenClose_Data Data;
    public GameObject FlashEffect;

    void Awake()
    {
        Instance = this;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            Transform player = PlayerManager.Instance.ActivePlayer.transform;
            // The exit door stands EndDoor_X_Offset past the trigger, at the player's own height.
            PlayerManager.Instance.ActivePlayer.AutoPolit_Target
                = new Vector3(transform.position.x + Data.EndDoor_X_Offset, player.position.y, player.position.z);
            GameManager.Instance.FinishLevel();
        }
    }

    /// <summary>
    /// The Flashy ending: the flash shows for a second, then hides.
    /// </summary>
    public IEnumerator iEnding()
    {
        FlashEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        FlashEffect.SetActive(false);
    }
}
