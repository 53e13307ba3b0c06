/*
 * Shows one spare genuine item in a formation list. Start instantiates the genuine item prefab as
 * a child and wires the Setup button. A click on the child opens GenuineAlert for mData, and
 * confirming it opens the strengthen controller. Setup forwards mData as "SetupGenuine".
 * CommitData sets the back field on the GenuineValue before handing it to the child.
 */
using UnityEngine;

public class UIFormationBackupGenuineRenderer : UIItemRenderer
{
    private UIButton mBtnSetup;
    private GenuineEquipItemRenderer mItemRender;

    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("GenuineEquipItemRenderer", "Genuine");
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
		
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<GenuineEquipItemRenderer>();
        // Child clicks open the alert here instead of reaching the owning list.
        mItemRender.eventHandler = new TypeEventHandler(OnShowGenuine);

        mBtnSetup = UnityHelper.GetButton(transform, "Setup");
        EventDelegate.Add(mBtnSetup.onClick, OnClickSetup);

        base.Start();
    }

    private void OnShowGenuine(string type, object data)
    {
        // The cast throws if mData is not a GenuineValue.
        GenuineValue value = (GenuineValue)mData;
        GenuineAlert.Show(value, OnStrengthen,"升級");
    }

    private void OnClickSetup()
    {
        if (eventHandler != null)
        {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke("SetupGenuine", mData);
        }
    }
    
    private void OnStrengthen(string type, object data)
    {
        // Only a "yes" result opens the strengthen controller. Any other result does nothing.
        if (type == "yes") {

            GenuineStrengController.Show((GenuineValue)mData, null, 1); 
        }

    }


    private void UpdateGenuine(uint e)
    {
        if (e == 1u)
        {
            if( eventHandler != null )
            {
                eventHandler.Invoke("updateBackupGenuine", mData);
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            GenuineValue genuine = (GenuineValue)mData;
            // The back field is set before the child receives the value, so the child renders it
            // with that flag set.
            genuine.back = 1;
            mItemRender.Data = genuine;


        }
    }
}
