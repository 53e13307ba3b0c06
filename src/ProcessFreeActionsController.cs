/*
 * Fetches the CityModel on Start and routes item events from the tiled list to GoToView; the
 * event, data and destroy handlers have empty bodies.
 */
using ASGame;
using UnityEngine;
using System;

public class ProcessFreeActionsController
{
    private CityModel mModel;
    private UIListLayoutTiled mListContent;

    protected void Start()
    {
		mModel = ModelManager.GetModel<CityModel>();
        mListContent.EventHandler = GoToView;
    }

    void OnDestroy()
    {

    }

    void GetDataCallBack(object data)
    {

    }

    void GoToView(string type, object data)
    {

    }

}
