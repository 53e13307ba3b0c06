/*
 * Follows the same flow as the hero sell filter. Select All checks every toggle under the panel,
 * including inactive ones. Confirm hands the handler the checked qualities, each given as the
 * toggle's position plus one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureSellFilterPanel : MonoBehaviour {

    UIToggle[] mToggles;

    public EventHandler Handler;
	void Start () {
        mToggles = GetComponentsInChildren<UIToggle>( true );

        UIButton btnSelect = UnityHelper.GetButton( transform, "SelectAll" );
        UIButton btnConfirm = UnityHelper.GetButton( transform, "Confirm" );

        EventDelegate.Add(btnSelect.onClick, new EventDelegate.Callback(OnSelectAll) );
        EventDelegate.Add(btnConfirm.onClick, new EventDelegate.Callback(OnConfirm));

        enabled = false;
    }
	
    void OnSelectAll()
    {
        AudioManager.PlayButtonSound();
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].value = true;
        }
    }

    void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        List<int> qualities = new List<int>();
        for( int i = 0; i < mToggles.Length; i++ )
        {
            if( mToggles[i].value )
            {
                qualities.Add( i + 1 );
            }
        }

        // An empty list is still passed when nothing is checked, as long as a handler is set.
        if( Handler != null )
            Handler.Invoke( qualities );
    }
}
