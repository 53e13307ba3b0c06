/*
 * Scrolls a two-sprite background downward, leapfrogging the sprites to keep it covered. Start
 * loads the current map's atlas into Part1 and Part2 and starts MoveToPosition, which idles until
 * StartMove sets isStart. StopMove clears the flag and stops the loop. While running, each frame
 * swaps atlas and sprites if NewMap changed, moves this transform by speed and repositions one
 * part.
 */
using UnityEngine;
using System.Collections;

public class HandUpBackgroundMove : MonoBehaviour
{
    private UISprite mPart1;
    private UISprite mPart2;

    bool isStart;

    float changeNum = 1136f;
    float bgHeight = 1198f;
    Vector3 speed = new Vector3(0, -1.68f, 0);

    int partNum = 1;

    string mNewMap = "laochengqu";
    string mOldMap = "laochengqu"; 

    void Start()
    {
        mPart1 = UnityHelper.GetSprite(transform, "Part1");
        mPart2 = UnityHelper.GetSprite(transform, "Part2");

        var mapName = mOldMap;

        // The texture-type suffix changes only the atlas path; sprite names stay map + "_1" and
        // "_2".
        if(!Config.IsShowVip && Config.TextureType > 0)
        {
            mapName = mapName + "_" + Config.TextureType;
        }  

        var path = AssetURI.GetBattleScenePath(mapName);
        var atlas = AssetManager.Load<UIAtlas>(path);

        mPart1.atlas = atlas;
        mPart1.spriteName = mOldMap+ "_1";

        mPart2.atlas = atlas;
        mPart2.spriteName = mOldMap + "_2";

        // StartMove may have run first and started the loop already; it is stopped so one loop
        // runs, idling until isStart is set.
        StopCoroutine("MoveToPosition");
        StartCoroutine("MoveToPosition");
    }

    public void StartMove()
    {
        StopCoroutine("MoveToPosition");
        StartCoroutine("MoveToPosition");
        isStart = true;
    }

    public void StopMove()
    {
        isStart = false;
        StopCoroutine("MoveToPosition");
    }

    IEnumerator MoveToPosition()
    {
        while (true)
        {
            if (isStart)
            {
                //1.移动地图到下一个位置
                if (mNewMap != mOldMap)
                {
                    var mapName = mNewMap;

                    if(!Config.IsShowVip && Config.TextureType > 0)
                    {
                        mapName = mapName + "_" + Config.TextureType;
                    }       

                    var path = AssetURI.GetBattleScenePath(mapName);
                    var atlas = AssetManager.Load<UIAtlas>(path);
                    
                    mPart1.atlas = atlas;
                    mPart1.spriteName = mNewMap + "_1";

                    mPart2.atlas = atlas;
                    mPart2.spriteName = mNewMap + "_2";

                    mOldMap = mNewMap;
                }

                // Movement is per frame, not per second, so scroll speed follows the frame rate.
                transform.localPosition += speed;

                // num counts whole background heights scrolled beyond changeNum. At y = -2400,
                // (2400 - 1136) / 1198 floors to 1, so Part1 goes to y = 2396. At y = -3600, num
                // is 2 and Part2 goes to 3594. Below |y| = 2334, nothing moves.
                var num = Mathf.FloorToInt((Mathf.Abs(transform.localPosition.y)-changeNum) / bgHeight);

                if(num > 0)
                {
                    var part = num % 2 == 1 ? 1 : 2;
                    var part1 = UnityHelper.GetSprite(transform, "Part" + part);
                    part1.transform.localPosition = new Vector3(0f, bgHeight * (num+1), 0f);
                }
            }

            yield return 0;
        }
    }

    public string NewMap
    {
        set { mNewMap = value; }
        get{ return mNewMap; }
    }

    void OnDestroy()
    {
    }
}
