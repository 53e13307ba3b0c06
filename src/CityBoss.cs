using UnityEngine;

/// <summary>
/// The city boss standing in the city. Data is the CityBossInfoValue: its face, stars and the
/// fights left; the city opens the boss stage on a tap. A boss that is done hides.
/// </summary>
public class CityBoss : UIScriptBehaviour
{
    private UISprite mFace;
    private UILabel mStar;
    private UILabel mCount;

    protected override void Start()
    {
        mFace = UnityHelper.GetSprite(transform, "Face");
        mStar = UnityHelper.GetLabel(transform, "Star");
        mCount = UnityHelper.GetLabel(transform, "Count");
        base.Start();
    }

    protected override void CommitData()
    {
        CityBossInfoValue value = mData as CityBossInfoValue;
        if (value == null)
        {
            return;
        }
        gameObject.SetActive(value.done == 0);
        mFace.spriteName = "city_boss_" + value.face_id;
        mStar.text = value.star.ToString();
        mCount.text = (value.fight_max - value.fight_count) + "/" + value.fight_max;
    }
}
