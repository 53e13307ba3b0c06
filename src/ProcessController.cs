/*
 * Holds a public isFirstCollect flag that starts true; OnDestroy fetches the GlobalModel from
 * ModelManager.
 */
using UnityEngine;
using ASGame;

public class ProcessController
{
    public bool isFirstCollect = true;
    protected void OnDestroy(){
        var _model = ModelManager.GetModel<GlobalModel>();
    }
}
