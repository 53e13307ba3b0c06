/*
 * Fills the Description label from artist record 1, turning literal "\n" sequences into line
 * breaks, and destroys the popup when Close is clicked.
 */
using UnityEngine;
using System;



public class ThanksPopup : MonoBehaviour
{
    void Start()
    {
        XmlArtistPost artist = XmlModel.Get<XmlArtistPost>(1);

        UILabel description = UnityHelper.GetLabel(transform, "Description");

        description.text = artist.thank_dec.Replace("\\n", "\n");

        UIButton closeBtn = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(closeBtn.onClick, OnClickClose);
    }

    void OnClickClose()
    {
        GameObject.Destroy(gameObject);
    }
}
