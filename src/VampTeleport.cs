/*
 * Computes a horizontal teleport for the parent object and plays its ghost trail. TargetCalculate
 * places the parent's capsule TeleLength ahead in the facing direction and steps it back toward
 * the start until it no longer overlaps the Solid layer. Teleport derives the trail points from
 * the resulting length and starts iTeleport. That coroutine moves four ghosts in timed stages and
 * sets TeleMechanicDone at the end for callers to poll.
 */
using System.Collections;
using UnityEngine;

public class VampTeleport : MonoBehaviour 
{
    /// <summary>
    /// Holds -1 when the active player's FaceDirection is true, otherwise 1.
    /// </summary>
    public int _direction { get; set; }

    [Header("________Elements_______")] [Space]
    public PlayerData Data;
    public RushGhost[] GhostObejcts;
    public ParticleSystem BatParticle;

    public bool OnGizmos = false;
    public bool TeleMechanicDone { get; set; }

    Vector3 _secondPos, _lastPos, _centerPoint, _oneQuarterPoint;
    Vector2 _colliderPos;
    float _teleLength;
    CapsuleCollider2D _capsuleCollider;

	void Start () 
    {
        // The capsule belongs to the parent, so its size and offset describe the body that
        // teleports.
        _capsuleCollider = transform.parent.GetComponent<CapsuleCollider2D>();
	}

    IEnumerator iTeleport()
    {
		BatParticle.gameObject.SetActive(true);
        // Needs at least four ghosts; each one gets a start position and a TargetPos to move
        // toward.
        GhostObejcts[0].gameObject.SetActive(true);
        GhostObejcts[0].transform.position = _secondPos;
        GhostObejcts[0].TargetPos = _centerPoint;

        GhostObejcts[1].gameObject.SetActive(true);
        GhostObejcts[1].transform.position = _centerPoint;
        GhostObejcts[1].TargetPos = _lastPos;

        yield return new WaitForSeconds(Data.Timing1);
        GhostObejcts[2].gameObject.SetActive(true);
        GhostObejcts[2].transform.position = _oneQuarterPoint;
        GhostObejcts[2].TargetPos = _lastPos;

        yield return new WaitForSeconds(Data.Timing2);
        GhostObejcts[2].ColorAnimate = true;

        yield return new WaitForSeconds(Data.Timing3);
        GhostObejcts[3].TargetPos = _lastPos;
        GhostObejcts[3].gameObject.SetActive(true);
        GhostObejcts[3].transform.position = _centerPoint;

        yield return new WaitForSeconds(Data.Timing4);
        // The ghosts return to this object's position and are hidden before the done flag is
        // raised.
        for (int i = 0; i < GhostObejcts.Length; i++)
		{
			GhostObejcts[i].transform.localPosition = Vector3.zero;
            GhostObejcts[i].gameObject.SetActive(false);
		}

        TeleMechanicDone = true;
        yield return null;
    }

    public Vector2 TargetCalculate()
    {
        _direction = PlayerManager.Instance.ActivePlayer.FaceDirection? -1: 1;
        // The probe keeps the parent's height plus the capsule's y offset, so the overlap test
        // matches where the body sits.
        _colliderPos = new Vector2(transform.parent.position.x + Data.TeleLength * _direction,
                                       transform.parent.position.y + _capsuleCollider.offset.y);
        Collider2D blocker = Physics2D.OverlapCapsule(_colliderPos, _capsuleCollider.size, CapsuleDirection2D.Vertical, 0f, 1 << LayerMask.NameToLayer("Solid"));

        if (blocker)
        {
            // Example: with TeleLength 6 and TeleIteration 3, facing right from x 0, a blocked
            // probe at 6 moves to 4, then 2, then 0, and stops at the first free one.
            float stepLength = (Data.TeleLength / Data.TeleIteration) * _direction;
            for (int i = 0; i < Data.TeleIteration; i++)
            {
                _colliderPos = new Vector2(_colliderPos.x - stepLength, _colliderPos.y);
                // As in the first test, only a Solid collider blocks a step.
                blocker = Physics2D.OverlapCapsule(_colliderPos, _capsuleCollider.size, CapsuleDirection2D.Vertical, 0f, 1 << LayerMask.NameToLayer("Solid"));
                if (blocker == null)
                {
                    break;
                }
            }

            // If no step is free, the point left after the last step is still used. The length
            // becomes the distance actually travelled along x.
            _teleLength = Mathf.Abs(_colliderPos.x - transform.parent.position.x);
            return _colliderPos;
        }
        
        _teleLength = Data.TeleLength;
       	return _colliderPos;
    }

    public void Teleport()
    {
        TeleMechanicDone = false;
        Vector2 target = TargetCalculate();
        float length = _teleLength / Data.Iteration;

        // _lastPos takes the probe's x but the parent's own y and z.
        _lastPos = new Vector3(target.x, transform.parent.position.y, transform.parent.position.z);
        // Example: with _teleLength 8 and Iteration 8 the step is 1, so _secondPos and
        // _centerPoint are both 4 ahead and _oneQuarterPoint is 1 ahead.
        _secondPos = new Vector3(transform.parent.position.x +
                                 length * 4 * _direction, transform.parent.position.y, transform.parent.position.z);
        _centerPoint = new Vector3(((transform.parent.position.x + (_teleLength / 2) * _direction)), transform.parent.position.y, transform.parent.position.z);
        _oneQuarterPoint = new Vector3((transform.parent.position.x + (_teleLength / 8) * _direction), transform.parent.position.y, transform.parent.position.z);

        // FlipSprite is set true for travel to the left and false for travel to the right.
        if (_direction == 1) { Data.FlipSprite = false; }
        else if (_direction == -1) { Data.FlipSprite = true; }

        StartCoroutine(iTeleport());
    }

    public void ResetTeleport()
    {
        TeleMechanicDone = false;
    }

	void OnDrawGizmos()
	{
        // Drawn only during play, since the capsule is fetched in Start. The ticks are spaced by
        // Iteration, while the target search uses TeleIteration.
        if (OnGizmos && Application.isPlaying)
        {
            if (PlayerManager.Instance != null)
                _direction = PlayerManager.Instance.ActivePlayer.FaceDirection ? -1 : 1;
            else _direction = 1;

            float stepLnth = Data.TeleLength / Data.Iteration;
            Vector3 refPoint = transform.position;
            for (int i = 0; i < Data.Iteration + 1; i++)
            {
                if (i >= 0)
                {
                    Vector2 colliderPos = new Vector2(refPoint.x + stepLnth * i * _direction, refPoint.y);
                    Debug.DrawRay(colliderPos, Vector2.down * .5f, Color.yellow);
                }
            }
            // The box marks the last probe position from TargetCalculate.
            Gizmos.DrawWireCube(_colliderPos, _capsuleCollider.size);
        }
	}
}
