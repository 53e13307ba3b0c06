/*
 * Shakes the object sideways around its saved position once delay has elapsed. Each 0.05 s of
 * accumulated time moves it 9 to 15 units scaled by RealHeight * 0.002, reversing direction while
 * it sits right of the start. When duration runs out, it restores the position and disables
 * itself.
 */
using UnityEngine;

public class GuideShaker : MonoBehaviour
{
	public float delay;
	public float duration;

	private Vector3 save;
	private float time;

	private void Start()
	{
		save = transform.localPosition;
	}

	private void Update()
	{
		delay -= Time.deltaTime;

		if (delay <= 0f) {
			if (duration > 0f) {
				time += Time.deltaTime;

				if (time >= 0.05f) {
					duration -= 0.05f;
					time -= 0.05f;
					DoShake();
				}
			} else {
				transform.localPosition = save;
				enabled = false;
			}
		}
	}

	private void DoShake()
	{
		Vector3 localPosition = transform.localPosition;

		float x = NGUITools.RandomRange(9, 15);
		x = x * Config.RealHeight * 0.002f;

		if (localPosition.x > save.x) {
			x = -x;
		}

		localPosition.x += x;
		transform.localPosition = localPosition;
	}

	public void Shake(float delayTime, float durationTime)
	{
		save = transform.localPosition;
		delay = delayTime;
		duration = durationTime;
		enabled = true;
	}
}
