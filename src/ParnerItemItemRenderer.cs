/*
 * MonoBehaviour with attribute and headValue fields; Start and Update do nothing.
 */
using UnityEngine;

public class ParnerItemItemRenderer : MonoBehaviour
{
    public string attribute;
    public FormationItemValue[] headValue;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
