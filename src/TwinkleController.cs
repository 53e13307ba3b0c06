/*
 * Wires three popup buttons. The service gift button is shown only when the user's service_gift
 * flag is 1. First charge opens the MoreActivity module with a default module set from the clicked
 * button's name. Close hides this object.
 */
using UnityEngine;

public class TwinkleController : Controller
{
    public TwinkleController():base()
    {

    }

    protected override void Start()
    {
        UIButton serviceGiftBtn = UnityHelper.GetButton(transform, "Center/ServiceGift");
        UIButton firstChargeBtn = UnityHelper.GetButton(transform, "Center/FirstCharge");
        UIButton closeBtn = UnityHelper.GetButton(transform, "Center/Close");

        serviceGiftBtn.gameObject.SetActive(GlobalModel.GetUser().service_gift == 1);

        EventDelegate.Add(serviceGiftBtn.onClick, OnClickServiceGift);
        EventDelegate.Add(firstChargeBtn.onClick, OnClickFirstCharge);
        EventDelegate.Add(closeBtn.onClick, OnClickClose);
    }

    private void OnClickServiceGift()
    {
        ModuleManager.Show("ServiceGift");
    }

    private void OnClickFirstCharge()
    {
        MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
        // UIButton.current is the button that fired the click, so its GameObject name becomes the
        // default module; renaming it in the prefab changes what MoreActivity receives.
        model.defaultModule = UIButton.current.name;
        ModuleManager.Show("MoreActivity");
    }

    private void OnClickClose()
    {
        ModuleManager.Hide(gameObject);
    }
}
