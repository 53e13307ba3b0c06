/*
 * Keeps a CityModel reference, fetched from ModelManager in InitView.
 */
using UnityEngine;

public class WallController
{
    private CityModel mCItyModel;

    protected void InitView()
    {
        mCItyModel = ModelManager.GetModel<CityModel>();
    }

    protected void OnDestroy()
    {
    }
}
