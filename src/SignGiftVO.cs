/*
 * Sign-in info payload: result, per-day award entries and remaining time.
 */
using System.Collections.Generic;

public class SignGiftVO
{
    public ActionResult actionResult;
    public List<ServiceGiftVO> dayAwardList;
	public int ctime;//剩余时间
}
