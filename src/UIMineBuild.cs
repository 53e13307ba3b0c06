/*
 * View class whose CommitData fetches the current user from GlobalModel and hides the flag object
 * when one is set.
 */
using UnityEngine;

public class UIMineBuild
{
    private GameObject mFlag;
    private GameObject mSelect;

    protected void Start()
    {
        
    }

    protected void CommitData()
    {
        UserValue user = GlobalModel.GetUser();
        
        if (mFlag != null)
            mFlag.SetActive(false);
    }

    protected void OnClickBuild(GameObject go)
    {
        
    }
}
