/*
 * Places a guide arrow through the auto-commit cycle. Show records the target, activates the
 * object and invalidates; CommitData then moves the object to the target. Hide deactivates the
 * object and marks it inactive, so the next commit disables any stored tween instead of moving it.
 */
using UnityEngine;

// 这是一个 半透明的 指向的
public class GuideArrow : UIAutoCommitBehaviour
{
	const int OFFSET = 50;		// 方向偏差
	const float DURATION = 0.5f; // 动画执行时长
	
	Vector3 mTarget;
	
	TweenPosition mTween = null;
	
	bool mActive;
	
	/// <summary>
	/// Runs after InvalidNow, and while active it jumps straight to mTarget without animating.
	/// </summary>
	protected override void  CommitData ()
	{
		if(mActive)
		{
			transform.localPosition = mTarget;
		}
		else
		{
			if(mTween != null)
			{
				mTween.enabled = false;
				mTween = null;
			}
			
		}
	}

	private float CalulateAnagle(Vector3 direction)
	{
		if(direction.x == 0)
		{
			return direction.y > 0 ? 90f : -90f; 
		}
		else if(direction.y == 0)
		{
			return direction.x > 0 ? 0f : 180f; 
		}
		
		float angle = Mathf.Atan(direction.y / direction.x) * 180f / Mathf.PI;
			
		// 如果是第三象限
		if(direction.x < 0 && direction.y < 0)
		{
			return angle - 180;
		}
		// 如果是第二象限
		else if(direction.x < 0 && direction.y > 0)
		{
			return angle + 180;
		}
		
		return angle;
	}
	

	public void Show(Vector3 start, Vector3 target)
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		mTarget = target;
		mActive = true;
		InvalidNow();
	}
	
	public void Show(Rect rt,Vector3 direction, float distance)
	{
		Vector3 start = new Vector3();
		
		start.x = rt.x;
		start.y = rt.y;
		
		// The rect's x and y become both start and target, with z left at 0.
		Show(start, start);
	}
	
	public void Hide()
	{
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
		// Clearing the flag makes the next commit skip repositioning.
		mActive = false;
		
		InvalidNow();
	}
	
	
	
}
