/*
 * Hero list cell. In Start it finds, by child path, the head background and icon, level, career
 * label and icon, attribute, star, quality, and the selected, go-out and captive marker objects,
 * then calls base.Start.
 */
using System;
using UnityEngine;

public class UIWallExpeditionHeroRender : UIItemRenderer
{
    private UISprite mHeadBG, mHeadIcon;
    private UILabel mLevel, mCareer;
    private UISprite mCareerIcon; 
    private UILabel mAttribute, mStar;
    private UILabel mQuality;
    private GameObject mSelected;
    private GameObject mGoOut;
    private GameObject mGoCaptive;

    public UIWallExpeditionHeroRender():base()
    {

    }

    protected override void Start()
    {
        // Four of these paths are nested under Head, so renaming that node affects five lookups.
        mHeadBG = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mLevel = UnityHelper.GetLabel(transform, "Head/Level");
        mCareer = UnityHelper.GetLabel(transform, "Career");
        mCareerIcon = UnityHelper.GetSprite(transform, "Career/Icon");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");
        mStar = UnityHelper.GetLabel(transform, "Head/Star/Label");
        mQuality = UnityHelper.GetLabel(transform, "Head/Quality");
        mSelected = UnityHelper.GetObject(transform, "Selected");
        mGoOut = UnityHelper.GetObject(transform, "GoOut");
        mGoCaptive = UnityHelper.GetObject(transform, "Captive");
        base.Start();
    }

    protected override void CommitData()
    {
        
    }

    void OnClick()
    {

    }
}
