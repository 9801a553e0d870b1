/*
 * Flies a gem icon from where it rests to a target along a curve through a middle point, with a
 * child particle object shown while it moves. The first OnEnable only records the start position
 * and turns the object off again; each later enable resets it and starts the flight. Update
 * advances the flight, and DeactivateObj turns everything off one second after the gem arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingGemScript : MonoBehaviour
{
	private RectTransform thisR;
	public RectTransform whereToMove;
	public RectTransform midPosition;
	private GameObject ptclSystem;
	private bool isInited;
	private Vector3 startPosition;

	private float time;
	private bool gotToTarget;
	
	private void OnEnable()
	{
		if(isInited == false)
		{
			thisR = GetComponent<RectTransform>();
			startPosition = thisR.anchoredPosition;
			gameObject.SetActive(false);
			isInited = true;

			ptclSystem = transform.GetChild(0).gameObject;
		}
		else
		{
			thisR.anchoredPosition = startPosition;

			transform.GetComponent<Image>().enabled = true;
			time = 0;
			gotToTarget = false;
			ptclSystem.SetActive(true);
			Invoke("DoAnim", 0.5f);
		}
	}

	void DoAnim()
	{
	}

	private void Update()
	{
		if(gotToTarget == false)
		{
			time += Time.deltaTime;
			// Uses the current position as the curve's start each frame, so the gem eases in.
			// After one second t clamps to 1 and the result is exactly the target, which makes the
			// y equality below succeed.
			thisR.position = GetPoint(thisR.position, midPosition.position, whereToMove.position, time);

			if(thisR.position.y == whereToMove.position.y)
			{
				transform.GetComponent<Image>().enabled = false;
				gotToTarget = true;
				Invoke("DeactivateObj", 1f);
			}
		}
	}

	private void DeactivateObj()
	{
		gameObject.SetActive(false);
		ptclSystem.SetActive(false);
	}

	/// <summary>
	/// A quadratic Bezier point: for example, at t = 0.5 it is 0.25 p0 + 0.5 p1 + 0.25 p2. t is
	/// clamped to the range 0 to 1.
	/// </summary>
	public static Vector2 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * p1 + t * t * p2;
	}
}
