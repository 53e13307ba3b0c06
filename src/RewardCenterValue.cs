/*
 * Plain record with a title, content, status, long mtime and a ResourceValue reward list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardCenterValue
{
	public int tid;
	public int ctype;
	public string title;
	public string content;
	public int status;
	public long mtime;
	public List<ResourceValue> rewarddata;
}
