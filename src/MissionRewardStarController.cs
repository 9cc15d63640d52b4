/*
 * Animates a reward star. After a delay it moves to a centre point, fires its animator trigger,
 * waits half a second and reports centered; it then flies to a destination, reports finished and
 * destroys itself. iTween calls the completion handlers by their string names, so those methods
 * must stay public under those names.
 */
using UnityEngine;
using System.Collections;

public class MissionRewardStarController : MonoBehaviour
{
	public delegate void RewardStarDelegate(MissionRewardStarController starController);
	public RewardStarDelegate centered;
	public RewardStarDelegate finished;

	private Animator _animator;

	private float _delay;
	public float moveToDestinationPointTime;
	public float moveToCenterPointTime;


	private Transform _centerPositionTransform;
	private Transform _destinationPointTransform;

	public AudioSource startAudio;
	public AudioSource centerAudio;


	void Awake()
	{
		_animator = GetComponent<Animator> ();
	}

	public void startAnimation(Transform animationParent, Transform centerPositionTransform, Transform destinationPositionTransform, float delay)	
	{
		_centerPositionTransform = centerPositionTransform;
		_destinationPointTransform = destinationPositionTransform;
		_delay = delay;
		transform.SetParent(animationParent);
		// Started by method name with the delay as its argument; renaming IStartAnimation breaks
		// this call without a compile error.
		StartCoroutine("IStartAnimation", _delay);
	}

	IEnumerator IStartAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		AudioManager.i.PlayOneShot ("mission_claim_start");
		_animator.SetTrigger ("go_to_center");
		iTween.MoveTo(gameObject, iTween.Hash("position", _centerPositionTransform.position, "time", moveToCenterPointTime, "easeType",
		                                      "easeInOutQuad", "onComplete", "moveToCenterPointCompleteHandler"));
	}

	public void moveToCenterPointCompleteHandler()
	{
		StartCoroutine("startMoveToDestinationPointAnimation");
	}

	IEnumerator startMoveToDestinationPointAnimation()
	{
		_animator.SetTrigger("fire");
		yield return new WaitForSeconds(0.5f);
		AudioManager.i.PlayOneShot ("mission_claim_center");
		// centered is invoked while the star is still at the centre, before the final flight.
		if(centered != null)
		{
			centered(this);
		}
		iTween.MoveTo(gameObject, iTween.Hash("position", _destinationPointTransform.position, "time", moveToDestinationPointTime, "easeType",
		                                      "easeInBack", "delay", 0, "onComplete", "moveToDestinationPointCompleteHandler"));
	}

	public void moveToDestinationPointCompleteHandler()
	{
		if(finished != null)
		{
			finished(this);
		}
		AudioManager.i.PlayOneShot ("mission_claim_end");
		// The object is destroyed right after finished is invoked, so listeners should not keep a
		// reference to it.
		Destroy(gameObject);
	}
}
