using UnityEngine;

public class HouseController
{
    protected void InitView()
    {

    }
}
