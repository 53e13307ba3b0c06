/*
 * Shows a two-button prompt for a dungeon and, on confirm, passes the id of the dungeon that
 * follows it to eventHandler. Start binds the buttons found by child name, the Data setter stores
 * the dungeon record and calls InvalidNow, and OnDestroy unbinds the buttons and drops the
 * handler. Cancel destroys the prompt's own GameObject, while confirm leaves it in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonNextAlert : UIAutoCommitBehaviour {

        private UIButton comfirm;
        private UIButton cancel;
        private FubenDungeonListVO mData;

        public EventHandler eventHandler;

	    // Use this for initialization
	    protected override void Start () {
                comfirm = UnityHelper.GetButton(transform, "NextButton");
                cancel = UnityHelper.GetButton(transform, "StayButton");
		EventDelegate.Add(comfirm.onClick, OnClickComfirm);
                EventDelegate.Add(cancel.onClick, OnClickCancel);

            base.Start();
	     } 


    private void OnDestroy()
    {
        if (comfirm != null)
        {
            EventDelegate.Remove(comfirm.onClick, OnClickComfirm);
        }
        if (cancel != null)
        {
            EventDelegate.Remove(cancel.onClick, OnClickCancel);
        }
        if (eventHandler != null)
        {
            eventHandler = null;
        }
        
    }
        
        protected override void CommitData()
        {
            
        }


        protected void OnClickComfirm()
        {
            if (mData != null)
            {
               // The next id comes from the static XmlDungeon entry for the stored dungeon_id; a
               // next_dungeon of zero or less raises no event.
               XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(mData.dungeon_id);
               if (xmlDungeon.next_dungeon > 0)
               {
                   eventHandler(xmlDungeon.next_dungeon);
               }
            }
        }

        protected void OnClickCancel()
        {
            Destroy(gameObject);
        }


        public  FubenDungeonListVO Data
        {
            set
            {
                mData = value;
                InvalidNow();
            }
        }


}
