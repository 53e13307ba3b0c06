/*
 * Pairs an exchange tier's required bounty with the reward list parsed for its preview.
 */
using System.Collections.Generic;

public class GhostRewardPreviewValue {

	public List<ResourceValue> list;
	public int target;
}
